namespace LogParser.Interfaces
{
    /// <summary>
    /// Interface for a flag option entity. The flag options
    /// have two possible values - on or off. 
    /// </summary>
    public interface IFlagOption 
    {
        /// <summary>Label which can be used in rendering the information.</summary>
        string FlagName { get; }
        /// <summary>Indicates two possible states: off or on.</summary>
        bool On { get; set; }
        /// <summary>Which bit to check if "on" is a bit flag.</summary>
        byte BitIndex { get; }
        /// <summary>
        /// A string which can be used to represent the positive value, which
        /// may be something like "true," "y," "yes," or "1" for example.
        /// </summary>
        string TrueValue { get; }
        /// <summary>
        /// A string which can be used to represent the negative value, so
        /// the flag option can indicate one of two states, but the state may
        /// be perceived by the user in a number of possible ways, which are
        /// represented by this value... or could be a negative for the bit field 
        /// if it is designed that way.  The fact that a flag option can be handled in 
        /// these two different ways gives the program flexibility to recognize
        /// different ways a flag option may present.
        /// </summary>
        string FalseValue { get; }
        /// <summary>
        /// This indicates one of the "on" values. The MGC OnString() value
        /// is property encapsulated in the class that represents the
        /// sensor configuation information.
        /// </summary>
        string OnString { get; }
        /// <summary>
        /// When true, the flag is shown only through restricted output.
        /// </summary>
        bool Restricted { get; }
    }
}
