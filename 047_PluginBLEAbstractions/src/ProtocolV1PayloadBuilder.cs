/*
 * Reassembles received ProtocolV1 fragments into one payload in a 4096-byte scratch buffer. The
 * caller passes each incoming fragment to ProcessFragment, which returns true once a complete
 * payload is held; the caller then takes it with GetPayloadAndReset. Initial fragments restart the
 * buffer, while intermediate and final ones append to it. Extension or end-of-transaction
 * fragments replace the buffer with their full encoded bytes, header included.
 */
using System;

namespace Plugin.BLE.Abstractions
{
    public class ProtocolV1PayloadBuilder
    {
        private byte[] m_scratchBuffer;
        private int m_scratchBufferOffset;

        public ProtocolV1PayloadBuilder()
        {
            m_scratchBuffer = new byte[4096];
            m_scratchBufferOffset = 0;
        }

        /// <summary>
        /// An empty array fails when the fragment reads its header byte. The fragment type is
        /// recorded before any copying, so callers can inspect it even after a false return.
        /// </summary>
        public bool ProcessFragment(byte[] fragmentData)
        {
            ProtocolV1Fragment fragment = new ProtocolV1Fragment(fragmentData);

            LastProcessedFragmentType = fragment.FragmentType;

            if (LastProcessedFragmentType == ProtocolV1FragmentType.Extension ||
                LastProcessedFragmentType == ProtocolV1FragmentType.END_OF_TRANSACTION)
            {
                m_scratchBufferOffset = 0;
                EnsureCapacity(fragment.Encoded.Length);
                Array.Copy(fragment.Encoded, 0, m_scratchBuffer, m_scratchBufferOffset, fragment.Encoded.Length);
                m_scratchBufferOffset += fragment.Encoded.Length;
            }
            else
            {
                if (LastProcessedFragmentType == ProtocolV1FragmentType.InitialAndFinal ||
                    LastProcessedFragmentType == ProtocolV1FragmentType.InitialWithMore)
                {
                    // Starting a new message discards any partial data left by an unfinished
                    // earlier one.
                    m_scratchBufferOffset = 0;
                }

                // Example: fragments with 19, 19 and 12 payload bytes leave the offset at 50 after
                // the Final one.
                EnsureCapacity(fragment.PayloadBufferLength);
                Array.Copy(fragment.PayloadBuffer, fragment.PayloadBufferOffset, m_scratchBuffer, m_scratchBufferOffset, fragment.PayloadBufferLength);
                m_scratchBufferOffset += fragment.PayloadBufferLength;

                if (LastProcessedFragmentType == ProtocolV1FragmentType.InitialWithMore ||
                    LastProcessedFragmentType == ProtocolV1FragmentType.Intermediate)
                {
                    // Return false to let the caller know that none of the flags InitialAndFinal or Final have been
                    // detected and more fragments are required for the full payload.
                    return false;
                }
            }

            // If we have arrived here, the payload is complete.
            return true;
        }

        public void Reset()
        {
            m_scratchBufferOffset = 0;
        }

        private void EnsureCapacity(int length)
        {
            // Overflow resets the buffer before throwing, so the next Initial fragment starts from
            // zero instead of appending to a half-built payload.
            if (length < 0 || length > m_scratchBuffer.Length - m_scratchBufferOffset)
            {
                Reset();
                throw new ArgumentException("Fragment data exceeds the payload buffer size");
            }
        }

        public ProtocolV1FragmentType LastProcessedFragmentType
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns a copy sized to the collected bytes, so later fragments cannot alter it.
        /// </summary>
        public byte[] GetPayloadAndReset()
        {
            byte[] payload = new byte[m_scratchBufferOffset];
            System.Array.Copy(m_scratchBuffer, 0, payload, 0, m_scratchBufferOffset);
            m_scratchBufferOffset = 0;
            return payload;
        }
    }
}
