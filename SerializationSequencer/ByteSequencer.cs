/*
 * Converts an object to and from a flat byte array, using the attributes on its properties. Fields
 * gathers the marked properties of the type and its base types, one per name, and sorts them by
 * Sequence. Serialize writes them in that order, and DeSerialize reads them back at a running
 * offset, so both sides must see the same properties and sizes. A variable-size field takes its
 * length from the value when written but uses up every remaining byte when read, so it round-trips
 * only as the last field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SerializationSequencer.Attributes;

namespace SerializationSequencer
{
    /// <summary>
    /// Packs the properties marked with SerializationSequenceAttribute, inherited ones included,
    /// in sequence order with no padding: numbers little-endian, strings ASCII of fixed size padded
    /// with NUL, arrays of fixed size or, for a variable-size field, the whole value.
    /// </summary>
    public class ByteSequencer
    {
        public byte[] Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                foreach (var (prop, attr) in Fields(obj.GetType()))
                {
                    object value = prop.GetValue(obj, null);
                    // Numeric fields ignore this size, and ToBytes writes their natural width.
                    int size = attr.VariableSize ? VariableSize(value, attr) : attr.Size;
                    byte[] bytes = ToBytes(value, attr.Type, size);
                    stream.Write(bytes, 0, bytes.Length);
                }
                return stream.ToArray();
            }
        }

        public void DeSerialize(byte[] data, object obj)
        {
            int offset = 0;
            foreach (var (prop, attr) in Fields(obj.GetType()))
            {
                // For example, with 10 bytes and the offset at 6, a variable field reads 4 bytes.
                // A fixed string or array reads attr.Size bytes, and a number reads its scalar
                // width.
                int length = attr.VariableSize ? data.Length - offset : WireLength(attr.Type, attr.Size);
                if (offset + length > data.Length)
                    throw new ArgumentException($"{prop.Name} needs {length} bytes at {offset}, only {data.Length - offset} left");
                object value = FromBytes(data, offset, length, attr.Type);
                // GetSetMethod(true) also finds non-public setters. A property without a setter
                // still uses up its bytes, because the offset advances either way.
                var setter = prop.GetSetMethod(true);
                if (setter != null)
                    setter.Invoke(obj, new[] { ConvertTo(value, prop.PropertyType) });
                offset += length;
            }
        }

        private static IEnumerable<(PropertyInfo, SerializationSequenceAttribute)> Fields(Type type)
        {
            var found = new List<(PropertyInfo, SerializationSequenceAttribute)>();
            var names = new HashSet<string>();
            // Walks from the most derived type toward object, and names.Add drops a base property
            // whose name was already seen, so the derived declaration's attribute wins.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var prop in t.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    var attr = prop.GetCustomAttribute<SerializationSequenceAttribute>(true);
                    if (attr != null && names.Add(prop.Name))
                        found.Add((prop, attr));
                }
            }
            // OrderBy is stable, so equal Sequence values keep the order of discovery, with
            // derived types first.
            return found.OrderBy(f => f.Item2.Sequence);
        }

        private static int VariableSize(object value, SerializationSequenceAttribute attr)
        {
            if (value == null) return 0;
            // SizeMember names a property of the value, and defaults to Length. When no such
            // property exists, the field falls back to attr.Size, and a null value writes no
            // bytes.
            var member = value.GetType().GetProperty(attr.SizeMember ?? "Length");
            return member != null ? Convert.ToInt32(member.GetValue(value, null)) : attr.Size;
        }

        private static int WireLength(Type type, int size)
        {
            if (type == typeof(string) || type == typeof(byte[]) || type == typeof(sbyte[])) return size;
            return ScalarSize(type);
        }

        private static int ScalarSize(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Boolean: return 1;
                case TypeCode.Int16: case TypeCode.UInt16: return 2;
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Single: return 4;
                case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Double: return 8;
            }
            throw new NotSupportedException("No wire form for " + type);
        }

        private static byte[] ToBytes(object value, Type type, int size)
        {
            if (type == typeof(string))
            {
                // A string is cut or NUL-padded to the size. For example, "AB" with size 4 gives
                // 41 42 00 00, and any non-ASCII character is encoded as '?'.
                var bytes = new byte[size];
                if (value != null)
                {
                    byte[] text = Encoding.ASCII.GetBytes((string)value);
                    Array.Copy(text, bytes, Math.Min(size, text.Length));
                }
                return bytes;
            }
            if (type == typeof(byte[]) || type == typeof(sbyte[]))
            {
                var bytes = new byte[size];
                // BlockCopy counts bytes, which for byte and sbyte arrays matches the element
                // count. A value that is not an array leaves the field as zeros.
                if (value is Array array)
                    Buffer.BlockCopy(array, 0, bytes, 0, Math.Min(size, array.Length));
                return bytes;
            }
            // An enum is reduced to its underlying number and null becomes 0. ChangeType then
            // throws when the value does not fit the wire type, for example 300 into Byte.
            if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            value = Convert.ChangeType(value ?? 0, type);
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: return new[] { (byte)value };
                case TypeCode.SByte: return new[] { unchecked((byte)(sbyte)value) };
                case TypeCode.Boolean: return new[] { (bool)value ? (byte)1 : (byte)0 };
                // LittleEndian reverses only on big-endian hosts, so the wire is always low byte
                // first. For example, UInt16 0x1234 is written as 34 12.
                case TypeCode.Int16: return LittleEndian(BitConverter.GetBytes((short)value));
                case TypeCode.UInt16: return LittleEndian(BitConverter.GetBytes((ushort)value));
                case TypeCode.Int32: return LittleEndian(BitConverter.GetBytes((int)value));
                case TypeCode.UInt32: return LittleEndian(BitConverter.GetBytes((uint)value));
                case TypeCode.Single: return LittleEndian(BitConverter.GetBytes((float)value));
                case TypeCode.Int64: return LittleEndian(BitConverter.GetBytes((long)value));
                case TypeCode.UInt64: return LittleEndian(BitConverter.GetBytes((ulong)value));
                case TypeCode.Double: return LittleEndian(BitConverter.GetBytes((double)value));
            }
            throw new NotSupportedException("No wire form for " + type);
        }

        private static object FromBytes(byte[] data, int offset, int length, Type type)
        {
            // The NUL padding is not trimmed, so "AB" stored in 4 bytes reads back as "AB\0\0".
            if (type == typeof(string))
                return Encoding.ASCII.GetString(data, offset, length);
            if (type == typeof(byte[]))
            {
                var bytes = new byte[length];
                Array.Copy(data, offset, bytes, 0, length);
                return bytes;
            }
            if (type == typeof(sbyte[]))
            {
                var values = new sbyte[length];
                Buffer.BlockCopy(data, offset, values, 0, length);
                return values;
            }
            byte[] raw = new byte[length];
            Array.Copy(data, offset, raw, 0, length);
            // The bytes are copied out first, so a reversal never alters the caller's data.
            raw = LittleEndian(raw);
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: return raw[0];
                case TypeCode.SByte: return unchecked((sbyte)raw[0]);
                case TypeCode.Boolean: return raw[0] != 0;
                case TypeCode.Int16: return BitConverter.ToInt16(raw, 0);
                case TypeCode.UInt16: return BitConverter.ToUInt16(raw, 0);
                case TypeCode.Int32: return BitConverter.ToInt32(raw, 0);
                case TypeCode.UInt32: return BitConverter.ToUInt32(raw, 0);
                case TypeCode.Single: return BitConverter.ToSingle(raw, 0);
                case TypeCode.Int64: return BitConverter.ToInt64(raw, 0);
                case TypeCode.UInt64: return BitConverter.ToUInt64(raw, 0);
                case TypeCode.Double: return BitConverter.ToDouble(raw, 0);
            }
            throw new NotSupportedException("No wire form for " + type);
        }

        private static object ConvertTo(object value, Type target)
        {
            // A value already of the property's type is used as it is. An enum property gets the
            // wire number through Enum.ToObject, and other types go through ChangeType, for
            // example a UInt16 field into an int property.
            if (target.IsInstanceOfType(value)) return value;
            if (target.IsEnum) return Enum.ToObject(target, value);
            return Convert.ChangeType(value, target);
        }

        private static byte[] LittleEndian(byte[] bytes)
        {
            if (!BitConverter.IsLittleEndian) Array.Reverse(bytes);
            return bytes;
        }
    }
}
