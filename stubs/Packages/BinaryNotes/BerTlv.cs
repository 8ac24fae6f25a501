// Stand-in for the BinaryNotes ASN.1 runtime (org.bn): BER tag, length and value framing
// (definite lengths, tag numbers of any size).
using System;
using System.Collections.Generic;
using System.IO;

namespace org.bn.utils
{
    internal static class TagClasses
    {
        public const int Universal = 0x00;
        public const int Application = 0x40;
        public const int ContextSpecific = 0x80;
        public const int Private = 0xC0;
    }

    /// <summary>The identifier of a TLV: class, constructed flag and tag number.</summary>
    internal struct BerTag
    {
        public BerTag(int tagClass, bool constructed, int number)
        {
            TagClass = tagClass;
            Constructed = constructed;
            Number = number;
        }

        public int TagClass { get; }
        public bool Constructed { get; }
        public int Number { get; }

        /// <summary>Class and number alone identify an element; the constructed bit does not.</summary>
        public bool Matches(BerTag other)
        {
            return TagClass == other.TagClass && Number == other.Number;
        }

        public override string ToString()
        {
            string cls = TagClass == TagClasses.ContextSpecific ? "context" :
                TagClass == TagClasses.Application ? "application" :
                TagClass == TagClasses.Private ? "private" : "universal";
            return "[" + cls + " " + Number + "]";
        }
    }

    internal static class BerWriter
    {
        public static byte[] Tlv(BerTag tag, byte[] content)
        {
            var output = new MemoryStream();
            WriteTag(output, tag);
            WriteLength(output, content.Length);
            output.Write(content, 0, content.Length);
            return output.ToArray();
        }

        public static void WriteTag(Stream output, BerTag tag)
        {
            int first = tag.TagClass | (tag.Constructed ? 0x20 : 0x00);
            if (tag.Number < 31)
            {
                output.WriteByte((byte)(first | tag.Number));
                return;
            }
            output.WriteByte((byte)(first | 0x1F));
            var groups = new List<byte>();
            int number = tag.Number;
            do
            {
                groups.Insert(0, (byte)(number & 0x7F));
                number >>= 7;
            } while (number > 0);
            for (int i = 0; i < groups.Count; i++)
            {
                output.WriteByte((byte)(groups[i] | (i < groups.Count - 1 ? 0x80 : 0x00)));
            }
        }

        public static void WriteLength(Stream output, int length)
        {
            if (length < 0x80)
            {
                output.WriteByte((byte)length);
                return;
            }
            var bytes = new List<byte>();
            while (length > 0)
            {
                bytes.Insert(0, (byte)(length & 0xFF));
                length >>= 8;
            }
            output.WriteByte((byte)(0x80 | bytes.Count));
            foreach (byte b in bytes)
            {
                output.WriteByte(b);
            }
        }

        /// <summary>Shortest two's complement form of an INTEGER or ENUMERATED value.</summary>
        public static byte[] Integer(long value)
        {
            var bytes = new List<byte>();
            do
            {
                bytes.Insert(0, (byte)(value & 0xFF));
                value >>= 8;
            } while (!((value == 0 && (bytes[0] & 0x80) == 0) || (value == -1 && (bytes[0] & 0x80) != 0)));
            return bytes.ToArray();
        }
    }

    /// <summary>One decoded TLV; the children of a constructed one are read on demand.</summary>
    internal class BerNode
    {
        private readonly byte[] buffer;
        private List<BerNode> children;

        private BerNode(byte[] buffer, BerTag tag, int valueOffset, int valueLength, int end)
        {
            this.buffer = buffer;
            Tag = tag;
            ValueOffset = valueOffset;
            ValueLength = valueLength;
            End = end;
        }

        public BerTag Tag { get; }
        public int ValueOffset { get; }
        public int ValueLength { get; }
        public int End { get; }

        public byte[] Value
        {
            get
            {
                var value = new byte[ValueLength];
                Array.Copy(buffer, ValueOffset, value, 0, ValueLength);
                return value;
            }
        }

        public IList<BerNode> Children
        {
            get
            {
                if (children == null)
                {
                    children = new List<BerNode>();
                    int offset = ValueOffset;
                    while (offset < ValueOffset + ValueLength)
                    {
                        BerNode child = Read(buffer, offset, ValueOffset + ValueLength);
                        children.Add(child);
                        offset = child.End;
                    }
                }
                return children;
            }
        }

        public long IntegerValue
        {
            get
            {
                if (ValueLength == 0 || ValueLength > 8)
                {
                    throw new InvalidDataException("INTEGER of " + ValueLength + " bytes at offset " + ValueOffset);
                }
                long value = (sbyte)buffer[ValueOffset];
                for (int i = 1; i < ValueLength; i++)
                {
                    value = (value << 8) | buffer[ValueOffset + i];
                }
                return value;
            }
        }

        public static BerNode Read(byte[] buffer, int offset, int limit)
        {
            int position = offset;
            int first = Next(buffer, ref position, limit);
            int number = first & 0x1F;
            if (number == 0x1F)
            {
                number = 0;
                int b;
                do
                {
                    b = Next(buffer, ref position, limit);
                    number = (number << 7) | (b & 0x7F);
                } while ((b & 0x80) != 0);
            }
            var tag = new BerTag(first & 0xC0, (first & 0x20) != 0, number);

            int length = Next(buffer, ref position, limit);
            if (length == 0x80)
            {
                throw new InvalidDataException("Indefinite length at offset " + offset);
            }
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                {
                    length = (length << 8) | Next(buffer, ref position, limit);
                }
            }
            if (length < 0 || position + length > limit)
            {
                throw new InvalidDataException("Length " + length + " at offset " + offset + " runs past the data");
            }
            return new BerNode(buffer, tag, position, length, position + length);
        }

        private static int Next(byte[] buffer, ref int position, int limit)
        {
            if (position >= limit)
            {
                throw new EndOfStreamException("BER data ends inside a tag or length");
            }
            return buffer[position++];
        }
    }
}
