using System;
using LogParser.Exceptions;

namespace LogParser.Interfaces
{
    /// <summary>
    /// Implements the <see cref="IFieldDefinition" /> interface and is the Base Definition
    /// for a class that defines a field.
    /// </summary>
    /// <typeparam name="T">The type of the value returned from Value.</typeparam>
    internal abstract class FieldDefinitionBase<T> : FieldBase, IFieldDefinition
    {
        #region Constants

        /// <summary>
        /// The value to use to transform the value to be 0 index based instead of 1 index based
        /// </summary>
        private const int ZERO_INDEX_OFFSET = 1;

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Parses the field.
        /// </summary>
        /// <param name="rawData">The raw bytes that contain the field data.</param>
        /// <returns>The field that has been parsed.</returns>
        public abstract IField ParseField(byte[] rawData);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldDefinitionBase{T}" /> class.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="units">The units for the value (i.e. PPM).</param>
        /// <param name="index">The index of where the field starts in the raw data. 0-based indexing.</param>
        /// <param name="fieldLength">Length of the field in terms of number of bytes.</param>
        /// <param name="displaySequence">
        /// The order that this field should be displayed when output. Can be the same as the index.
        /// </param>
        protected FieldDefinitionBase(string name, string units, UInt16 index, UInt16 fieldLength, UInt16 displaySequence)
            : base(name, units, string.Empty)
        {
            // The value is set once to an empty string by the base constructor; ParseField
            // implementations supply the parsed result.
            Index = index;
            FieldLength = fieldLength;
            DisplaySequence = displaySequence;
        }

        #region Properties

        /// <summary>
        /// The order that this field should be displayed when output.
        /// </summary>
        public UInt16 DisplaySequence { get; private set; }

        /// <summary>
        /// The start index of this field within the raw data to be parsed. 0-based indexing.
        /// </summary>
        public UInt16 Index { get; private set; }

        /// <summary>
        /// Length of the field in terms of number of bytes.
        /// </summary>
        public UInt16 FieldLength { get; private set; }

        #endregion

        /// <summary>
        /// Extracts the field's bytes.
        /// </summary>
        /// <param name="rawData">The raw bytes that contain the field data.</param>
        /// <exception cref="RawDataInvalidLengthException">Raw data bytes is an invalid length.</exception>
        protected byte[] ExtractFieldBytes(byte[] rawData)
        {
            // Index is zero-based, so a field at index 4 with length 2 needs at least 6 bytes.
            var interimIndex = Index + FieldLength;

            if (rawData.Length < interimIndex)
            {
                // T is used only to name the field type in the exception message.
                throw new RawDataInvalidLengthException(typeof(T).Name, rawData, Name, Index, FieldLength);
            }

            var bytes = new byte[FieldLength];
            // Index is zero-based, so a field at index 4 with length 2 copies bytes 4 and 5.
            Buffer.BlockCopy(rawData, Index, bytes, 0, FieldLength);
            return bytes;
        }
    }
}
