/*
 * Describes one boolean option flag: its name, a bit index, the text shown for each state, and
 * whether it is restricted.
 */
using LogParser.Interfaces;

namespace LogParser.Domain
{
    public class FlagOption : IFlagOption
    {
        #region Constructors
        /// <summary>
        /// The shorter constructors all chain to the five-argument one, defaulting the texts to T
        /// and F and restricted to false.
        /// </summary>
        public FlagOption(string flagName, byte bitIndex)
            : this(flagName, bitIndex, "T", "F")
        {
        }

        public FlagOption(string flagName, byte bitIndex, bool restricted)
            : this(flagName, bitIndex, "T", "F", restricted)
        {
        }

        public FlagOption(string flagName, byte bitIndex, string trueValue, string falseValue)
            : this(flagName, bitIndex, trueValue, falseValue, false)
        {
        }

        public FlagOption(string flagName, byte bitIndex, string trueValue, string falseValue, bool restricted)
        {
            FlagName = flagName;
            BitIndex = bitIndex;
            TrueValue = trueValue;
            FalseValue = falseValue;
            Restricted = restricted;
        }
        #endregion       

        #region Properties
        public string FlagName { get; private set; }
        /// <summary>
        /// On is the only settable state; OnString picks TrueValue or FalseValue from it.
        /// </summary>
        public bool On { get; set; }

        public string OnString
        {
            get { return On ? TrueValue : FalseValue; }
        }

        public byte BitIndex { get; private set; }
        public string TrueValue { get; private set; }
        public string FalseValue { get; private set; }
        public bool Restricted { get; private set; }
        public double ColumnWidth { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Shows only the name, not the state; OnString gives the value text.
        /// </summary>
        public override string ToString()
        {
            return FlagName;
        }
        #endregion
    }
}
