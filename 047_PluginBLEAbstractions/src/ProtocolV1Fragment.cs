using System;

namespace Plugin.BLE.Abstractions
{
    public enum ProtocolV1FragmentType : byte
    {
        Intermediate = 0,
        InitialWithMore = 1,
        Final = 2,
        InitialAndFinal = 3,
        END_OF_TRANSACTION = 5,
        Extension = 4
    }

    public class ProtocolV1Fragment
    {
        /// <summary>
        /// Maximum payload size for a fragment.
        /// </summary>
        public const int MAX_PAYLOAD_SIZE = 19;

        /// <summary>
        /// 31 is the largest count that the five low header bits can hold.
        /// </summary>
        private const byte m_MaxFragmentNo = 31;

        /// <summary>
        /// Buffer for the payload data.
        /// </summary>
        private byte[] m_payloadBuffer;

        /// <summary>
        /// Offset in the payload buffer where the actual payload is stored.
        /// </summary>
        private int m_payloadBufferOffset;

        /// <summary>
        /// Length of the payload.
        /// </summary>
        private int m_payloadBufferLength;

        private byte[] m_encoded;

        /// <summary>
        /// Constructor for received fragments. This will access the first byte to figure out the type of fragment and
        /// its features.
        /// </summary>
        /// <param name="encoded"></param>
        public ProtocolV1Fragment(byte[] encoded)
        {
            // An empty array throws on the header read below. The payload shares this array and is
            // not copied.
            m_encoded = encoded;

            FragmentType = GetFragmentType(m_encoded[0]);

            m_payloadBuffer = m_encoded;
            m_payloadBufferOffset = 1; // Skip the first byte of the buffer which contains the fragment type and additional information depending on the fragment type
            m_payloadBufferLength = m_encoded.Length - 1;
        }

        /// <summary>
        /// Constructor for fragments being sent. This will construct the first byte according to what the caller wants
        /// to send.
        /// </summary>
        /// <param name="fragmentType"></param>
        /// <param name="remainingFragments"></param>
        /// <param name="data"></param>
        /// <param name="dataOffset"></param>
        /// <param name="dataLength"></param>
        public ProtocolV1Fragment(ProtocolV1FragmentType fragmentType, byte remainingFragments, byte[] data, int dataOffset, int dataLength)
        {
            // One header byte plus the payload, so a full 19-byte payload gives a 20-byte
            // fragment.
            m_encoded = new byte[1 + dataLength];
            // Encoded is a copy, but PayloadBuffer below still refers to the caller's data. Later
            // changes to data show there and not in Encoded.
            Array.Copy(data, dataOffset, m_encoded, 1, m_encoded.Length - 1);

            switch (fragmentType)
            {
                case ProtocolV1FragmentType.InitialAndFinal:
                    m_encoded[0] = (byte)0xC0;
                    break;
                case ProtocolV1FragmentType.Final:
                    m_encoded[0] = (byte)0x40;
                    break;
                case ProtocolV1FragmentType.InitialWithMore:
                    // Larger counts would spill into the type bits, so the header carries 0
                    // instead. For example, 40 remaining encodes as 0x80.
                    if (remainingFragments <= m_MaxFragmentNo)
                    {
                        m_encoded[0] = (byte)(0x80 | remainingFragments);
                    }
                    else
                    {
                        m_encoded[0] = (byte)(0x80);
                    }
                    break;
                case ProtocolV1FragmentType.Intermediate:
                    if (remainingFragments <= m_MaxFragmentNo)
                    {
                        m_encoded[0] = (byte)(0x00 | remainingFragments);
                    }
                    else
                    {
                        m_encoded[0] = (byte)(0x00);
                    }
                    break;
                default:
                    // Extension and END_OF_TRANSACTION fragments are only built from raw bytes
                    // through the other constructor.
                    throw new ArgumentException("fragmentType not supported");
            }

            FragmentType = fragmentType;

            m_payloadBuffer = data;
            m_payloadBufferOffset = dataOffset;
            m_payloadBufferLength = dataLength;
        }

        /// <summary>
        /// Decodes the header's high bits. Order matters because the masks overlap: 0xE1 also
        /// matches 0xE0, and any 0xE0 value also matches 0xC0.
        /// </summary>
        public static ProtocolV1FragmentType GetFragmentType(byte firstByte)
        {
            // The extension fragment E1 carries the reader's end-of-transaction code in its
            // second byte.
            if (firstByte == 0xE1)
            {
                return ProtocolV1FragmentType.END_OF_TRANSACTION;
            }

            if ((firstByte & 0xE0) == 0xE0)
            {
                return ProtocolV1FragmentType.Extension;
            }
            else if ((firstByte & 0xC0) == 0xC0)
            {
                return ProtocolV1FragmentType.InitialAndFinal;
            }
            else if ((firstByte & 0x80) == 0x80)
            {
                return ProtocolV1FragmentType.InitialWithMore;
            }
            else if ((firstByte & 0x40) == 0x40)
            {
                return ProtocolV1FragmentType.Final;
            }
            else if ((firstByte & 0xE0) == 0x00)
            {
                // Bit 5 must be clear, so an intermediate header holds just a 0..31 count.
                return ProtocolV1FragmentType.Intermediate;
            }
            else
            {
                // Reached only when bit 5 is set and bits 7 and 6 are clear, e.g. 0x25.
                throw new ArgumentException("Invalid fragment type");
            }
        }

        /// <summary>
        /// Full encoded fragment including the one byte header. The returned byte array is ready to be sent.
        /// </summary>
        public byte[] Encoded
        {
            get { return m_encoded; }
        }

        /// <summary>
        /// Type of the fragment.
        /// </summary>
        public ProtocolV1FragmentType FragmentType
        {
            get;
            private set;
        }

        public byte[] PayloadBuffer
        {
            get { return m_payloadBuffer; }
        }

        public int PayloadBufferOffset
        {
            get { return m_payloadBufferOffset; }
        }

        public int PayloadBufferLength
        {
            get { return m_payloadBufferLength; }
        }
    }
}
