using System;
using System.Linq;

namespace LogParser.Interfaces
{
    /// <summary>
    /// Interface for all field definitions.  This finds the beginning position of the field
    /// in the byte array, tells what the field length is, and provides a method for
    /// parsing the field data.
    /// </summary>
    interface IFieldDefinition : IField
    {
        /// <summary>
        /// Used to specify in what sequence a field should be shown, as
        /// opposed to the sequence the fields are parsed.
        /// </summary>
        ushort DisplaySequence { get; }
        /// <summary>The index in the byte array to read from.</summary>
        ushort Index { get; }
        /// <summary>Number of bytes in the field</summary>
        ushort FieldLength { get; }
        /// <summary> Extracts data from rawData and returns a field
        /// which contains the field value in the format
        /// of the most appropriate type, which may not
        /// be string. </summary>
        IField ParseField(byte[] rawData);
    }
}
