using System;
using System.Collections.Generic;
using IrCom.Utilities;
using SerializationSequencer;

namespace DALRERIX.Config.Interfaces
{
    /// <summary>
    /// A block of detector memory whose layout is declared by the SerializationSequence attributes
    /// of the subclass: fields packed in sequence order with no padding, little-endian. The block
    /// starts with userLen bytes the user may write, followed by factoryLen bytes only the factory
    /// writes; the rest up to FullLen is read-only.
    /// </summary>
    public abstract class ConfigBase : IConfig
    {
        private static readonly Dictionary<Type, uint> Sizes = new Dictionary<Type, uint>();

        protected ConfigBase(uint address, uint userLen, uint factoryLen)
        {
            Address = address;
            UserLen = userLen;
            FactoryLen = factoryLen;
        }

        public uint Address { get; }

        public uint UserLen { get; }

        public uint FactoryLen { get; }

        /// <summary>
        /// The size of the serialised fields, worked out once per block type.
        /// </summary>
        public virtual uint FullLen
        {
            get
            {
                lock (Sizes)
                {
                    uint size;
                    if (!Sizes.TryGetValue(GetType(), out size))
                        Sizes[GetType()] = size = (uint)new ByteSequencer().Serialize(this).Length;
                    return size;
                }
            }
        }

        public void Parse(byte[] data)
        {
            Parse(data, 0, 0);
        }

        /// <summary>
        /// Loads the block from data[index..] placed at offset inside the block. Bytes of the block
        /// the data does not reach keep their current value.
        /// </summary>
        public void Parse(byte[] data, int index, int offset)
        {
            byte[] image = Image();
            int count = Math.Min(data.Length - index, image.Length - offset);
            if (count > 0)
                Array.Copy(data, index, image, offset, count);
            new ByteSequencer().DeSerialize(image, this);
        }

        /// <summary>
        /// The block image, FullLen bytes. A block ending in a ushort Crc (the SGC blocks) gets the
        /// CRC of the bytes before it.
        /// </summary>
        public byte[] Generate()
        {
            byte[] image = Image();
            var crc = GetType().GetProperty("Crc");
            if (crc != null && crc.PropertyType == typeof(ushort))
            {
                var body = new byte[image.Length - 2];
                Array.Copy(image, body, body.Length);
                ushort value = new CRCChecksum().CalculateChecksum(body);
                crc.SetValue(this, value, null);
                image = Image();
            }
            return image;
        }

        /// <summary>
        /// Bytes [offset, offset + length) of the block image.
        /// </summary>
        public byte[] Generate(int offset, int length)
        {
            var slice = new byte[length];
            Array.Copy(Generate(), offset, slice, 0, length);
            return slice;
        }

        public abstract void FactoryDefaults();

        public abstract string Header();

        private byte[] Image()
        {
            byte[] bytes = new ByteSequencer().Serialize(this);
            Array.Resize(ref bytes, (int)FullLen);
            return bytes;
        }
    }
}
