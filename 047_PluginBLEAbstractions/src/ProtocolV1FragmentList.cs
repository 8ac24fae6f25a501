/*
 * Splits an outgoing APDU into ProtocolV1 fragments of at most 19 payload bytes each, or wraps an
 * already encoded extension fragment as it is. GenerateFragmentsInfo first records offset and
 * length slices of the input. ComputeProtocolV1FragmentList then turns each slice into a fragment
 * with the right type and remaining-fragment count. Each call clears the previous result; callers
 * read Fragments or enumerate the list afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Plugin.BLE.Abstractions
{
    public class ProtocolV1FragmentList : IEnumerable
    {
        private List<ProtocolV1Fragment> m_fragments;
        private List<FragmentInfo> m_fragmentPayloads;

        public ProtocolV1FragmentList()
        {
            m_fragments = new List<ProtocolV1Fragment>();
            m_fragmentPayloads = new List<FragmentInfo>();
        }

        /// <summary>
        /// With isExtension the apdu must already carry its header byte, because it is parsed like
        /// a received fragment.
        /// </summary>
        public void ComputeProtocolV1FragmentList(byte[] apdu, bool isExtension = false)
        {
            if (isExtension)
            {
                m_fragments.Clear();
                m_fragments.Add(new ProtocolV1Fragment(apdu));
                return;
            }
            else
            {
                GenerateFragmentsInfo(apdu);

                int numberOfFragments = m_fragmentPayloads.Count;
                m_fragments.Clear();

                // An empty apdu yields no slices; because 0 is not 1, it falls to the loop below
                // and leaves Fragments empty.
                if (numberOfFragments == 1)
                {
                    m_fragments.Add(new ProtocolV1Fragment(ProtocolV1FragmentType.InitialAndFinal, 0, m_fragmentPayloads[0].buffer, m_fragmentPayloads[0].offset, m_fragmentPayloads[0].length));
                }
                else
                {
                    // Example: a 50-byte apdu gives slices of 19, 19 and 12 bytes, producing
                    // InitialWithMore with count 2, Intermediate with count 1, and Final. The
                    // fragment constructor writes counts above 31 as zero in the header.
                    for (int i = 0; i < numberOfFragments; i++)
                    {
                        ProtocolV1FragmentType type;
                        byte remainingFragments = 0;

                        if (i == 0)
                        {
                            type = ProtocolV1FragmentType.InitialWithMore;
                            remainingFragments = ((byte)(numberOfFragments - i - 1));
                        }
                        else if (i == (numberOfFragments - 1))
                        {
                            // Final keeps remainingFragments at 0 because its header carries no
                            // count.
                            type = ProtocolV1FragmentType.Final;
                        }
                        else
                        {
                            type = ProtocolV1FragmentType.Intermediate;
                            remainingFragments = ((byte)(numberOfFragments - i - 1));
                        }

                        m_fragments.Add(new ProtocolV1Fragment(type, remainingFragments, m_fragmentPayloads[i].buffer, m_fragmentPayloads[i].offset, m_fragmentPayloads[i].length));
                    }
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable)m_fragments).GetEnumerator();
        }

        /// <summary>
        /// Exposes the internal list itself, so the next compute call replaces its contents.
        /// </summary>
        public List<ProtocolV1Fragment> Fragments
        {
            get { return m_fragments; }
        }

        /// <summary>
        /// Slices reference the input array rather than copying it; the fragment constructor copies
        /// the bytes into each encoded array.
        /// </summary>
        private void GenerateFragmentsInfo(byte[] input)
        {
            m_fragmentPayloads.Clear();

            int fragmentOffset = 0;
            int remainingInput = input.Length;

            while (remainingInput > 0)
            {
                int fragmentLength = Math.Min(ProtocolV1Fragment.MAX_PAYLOAD_SIZE, remainingInput);

                FragmentInfo fragment;
                {
                    fragment.buffer = input;
                    fragment.offset = fragmentOffset;
                    fragment.length = fragmentLength;
                }

                fragmentOffset += fragmentLength;
                remainingInput -= fragmentLength;

                m_fragmentPayloads.Add(fragment);
            }
        }

        /// <summary>
        /// Value-type slice descriptor; all three fields are assigned before use, which satisfies
        /// definite assignment for the local struct.
        /// </summary>
        private struct FragmentInfo
        {
            public byte[] buffer;
            public int offset;
            public int length;
        }
    }
}
