using System;

namespace SerializationSequencer.Attributes
{
    /// <summary>
    /// Marks a property for ByteSequencer: its place in the byte sequence, its wire type and, for
    /// strings and arrays, its size in elements. A variable-size field takes its element count from
    /// the named member of its value (for an array, "Length").
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class SerializationSequenceAttribute : Attribute
    {
        public SerializationSequenceAttribute(int sequence, Type type) : this(sequence, 1, type) { }

        public SerializationSequenceAttribute(int sequence, int size, Type type) : this(sequence, size, type, false, null) { }

        public SerializationSequenceAttribute(int sequence, int size, Type type, bool variableSize, string sizeMember)
        {
            Sequence = sequence;
            Size = size;
            Type = type;
            VariableSize = variableSize;
            SizeMember = sizeMember;
        }

        public int Sequence { get; }
        public int Size { get; }
        public Type Type { get; }
        public bool VariableSize { get; }
        public string SizeMember { get; }
    }
}
