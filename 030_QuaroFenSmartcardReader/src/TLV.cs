using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

namespace QuaroFen.Smartcard.Reader
{
    #region TLV

    /// <summary>
    /// Provides the means to navigate a tree compatible with ISO BER-TLV definitions.
    /// </summary>
    public class Tlv
    {
        /// <summary>
        /// Empty node for serializers and object initializers; the tag, length and value stay
        /// unset.
        /// </summary>
        public Tlv()
        {
        }

        /// <summary>
        /// Creates a TLV Node.
        /// </summary>
        /// <param name="tag">Value.</param>
        /// <param name="length">Value.</param>
        /// <param name="data">Value.</param>
        public Tlv(byte tag, int length, byte[] data)
        {
            Tag = tag;
            Length = length;
            this.Value = data;
        }

        public byte Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        public byte[] Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Children are parsed again from Value on each read, so they are fresh lists and edits to
        /// them are lost.
        /// </summary>
        public List<Tlv> Children
        {
            get
            {
                return Load(this.Value);
            }
        }

        /// <summary>
        /// Creates a TLV tree by traversing the input string representing the input bytes.
        /// </summary>
        /// <param name="data">The hex string representing the input bytes.</param>
        /// <returns>A TLV tree.</returns>
        public static List<Tlv> Load(string data)
        {
            // Null or empty text yields an empty tree rather than an exception.
            if (string.IsNullOrEmpty(data))
                return new List<Tlv>();

            return Load(Util.HexStringToByteArray(data));
        }

        /// <summary>
        /// Creates a TLV tree by traversing the input string representing the input bytes.
        /// </summary>
        /// <param name="data">New TLV tree created from an array of bytes</param>
        /// <returns>List with the loaded tags</returns>
        public static List<Tlv> Load(byte[] data)
        {
            // Create a list 
            List<Tlv> tree = new List<Tlv>();

            // Wrap the array of bytes with a MemoryStream, which will act as the ByteReader.
            using (var byteReader = new MemoryStream(data, 0, data.Length))
            {
                int iRead;

                // Read until the end of the stream.
                while ((iRead = byteReader.ReadByte()) != -1)
                {
                    // Get the TAG.
                    byte btTag = (byte)iRead;
                    // A short-form length byte gives the length directly; above 128 its low bits
                    // give how many big-endian length bytes follow, e.g. 82 01 00 means 256.
                    int iLength = byteReader.ReadByte();

                    // A length byte of exactly 0x80 is not treated as long form, so it reads as a
                    // 128-byte length.
                    if (iLength > 128)
                    {
                        var iBytesLen = iLength - 128;

                        // Guards against reading length bytes past the end before they are
                        // assembled.
                        if (iBytesLen > byteReader.Length - byteReader.Position)
                            throw new MalformedTlvException("Invalid TLV length! Remaining data is not enough to fulfill the declared TLV length.");

                        iLength = 0;

                        for (var i = 0; i < iBytesLen; i++)
                            iLength = (iLength << 8) | ((byte)byteReader.ReadByte());
                    }

                    // A declared length longer than the remaining data throws instead of returning
                    // a short value.
                    if (iLength > byteReader.Length - byteReader.Position)
                        throw new MalformedTlvException("Invalid TLV length! Remaining data is not enough to fullfil the declared TLV length.");
                    
                    byte[] btValue = new byte[iLength];

                    byteReader.Read(btValue, 0, iLength);

                    tree.Add(new Tlv(btTag, iLength, btValue));
                }
            }

            return tree;
        }

        /// <summary>
        /// Returns each field as its tag byte followed by the value, dropping the length; only
        /// single-byte tags and lengths are handled.
        /// </summary>
        public static List<byte[]> Parse(byte[] tlv, int offset, int length)
        {
            List<byte[]> fields = new List<byte[]>();
            
            var byteReader = new MemoryStream(tlv, offset, length);
            int iRead;

            // Identify params
            while ((iRead = byteReader.ReadByte()) != -1)
            {
                // Get the TAG.
                int tag = iRead;

                // Read length
                int len = byteReader.ReadByte();
                byte[] info = new byte[len + 1];

                info[0] = (byte)tag;

                byteReader.Read(info, 1, len);

                fields.Add(info);
            }

            return fields;
        }

        /// <summary>
        /// Encodes a length in BER form, e.g. 300 bytes gives 82 01 2C and 5 bytes gives 05.
        /// </summary>
        public static List<byte> GetAsn1Length(byte[] payload)
        {
            List<byte> len = new List<byte>();

            // Below 128 the length fits in a single short-form byte.
            if (payload.Length < 128)
            {
                len.Add((byte)payload.Length);
                return len;
            }


            int _len = payload.Length;
            byte _lenByte = (byte)_len;

            while (_len != 0)
            {
                len.Insert(0, _lenByte);
                _len >>= 8;
                _lenByte = (byte)_len;
            }

            // The leading byte is 0x80 plus the count of big-endian length bytes that follow.
            len.Insert(0, (byte)(0x80 + len.Count));

            return len;
        }

        private byte tag;
        private int length;
        private byte[] value;
    }
    #endregion
}
