using System;

namespace LogParser.Interfaces
{
    /// <summary>
    /// Implements the <see cref="IField"/> interface and
    /// is the base Field class.
    /// </summary>
    public abstract class FieldBase : IField
    {
        #region Constants

        /// <summary>
        /// The text to display if the field does not have an applicable value
        /// </summary>
        protected const string DOES_NOT_APPLY_STRING = "N/A";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldBase"/> class.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="units">The units for the value (i.e. PPM).</param>
        /// <param name="value">The value of the field.</param>
        protected FieldBase(string name, string units, object value)
        {
            // Name and units must hold visible text; empty or whitespace-only strings are rejected
            // with the same exception type as null.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");
            if (string.IsNullOrWhiteSpace(units))
                throw new ArgumentNullException("units");
            // A null value is rejected, so ToString always has something to print between name and
            // units.
            if (value == null)
                throw new ArgumentNullException("value");

            Name = name;
            Units = units;
            Value = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of the field.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The units for the value (i.e. PPM).
        /// </summary>
        public string Units { get; private set; }

        /// <summary>
        /// The value of the field.
        /// </summary>
        public object Value { get; protected set; }

        #endregion

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Formats as "name: value units", for example "CO: 35 PPM".
            return string.Format("{0}: {1} {2}", Name, Value, Units);
        }
    }
}
