/*
 * Turns hex-encoded firmware records into records that each fit in one SNMPv3 SET message. A "01"
 * record carries an eight-digit hex load address at characters 6 to 13, and a "02" record carries
 * a four-digit byte count followed by that many data bytes; any other record passes through
 * unchanged. Analyze configures the SnmpV3 builder and firmware OID, runs Aggregate,
 * GenerateLinkLossResistantRecords and Compress in that order, and stores the result in Records.
 * Each size test builds a real message through CheckConcatenation, so the builder and OID must be
 * set before any stage runs.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaroFen;
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.Reader.Artemis.Firmware;
using QuaroFen.SDI.SnmpV3;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware.Analysis
{
	public class SnmpAnalyzer
	{
		/// <summary>
		/// Byte limit for a whole built message, and also the upper bound on the data bytes tried
		/// for one chunk. It is 756 unless an MtuSize is given.
		/// </summary>
		private uint m_maxRecordSize;

        private SnmpV3 snmpV3;
        private string firmwareOid;

		public SnmpAnalyzer()
		{
            m_maxRecordSize = 756;
		}

		/// <summary>
		/// Null until Analyze runs; each call replaces it with a new list.
		/// </summary>
		public List<string> Records { get; protected set; }


		public SnmpAnalyzer(MtuSize mtuSize)
		{
			// Uses the numeric value of the MtuSize enum as the byte limit.
			m_maxRecordSize = (uint)mtuSize;
		}

		private string Concatenate(string input1, string input2)
		{
			string concatenated = input1 + input2;
			return concatenated;
		}

		/// <summary>
		/// Reports whether the two hex strings, joined, still fit in one SET message. It builds the
		/// message and compares its byte count (half its hex length) with m_maxRecordSize. Any
		/// exception while building counts as not fitting.
		/// </summary>
		private bool CheckConcatenation(string input1, string input2)
		{
			string concatenated = Concatenate(input1, input2);
			try
			{
                string out_hex = snmpV3.buildSnmpMessage(PDUType.SNMP_PDU_SET, firmwareOid, concatenated, ProtocolFlags.AuthPriv);

				if ((out_hex.Length / 2) > m_maxRecordSize)
				{
					return false; // too big package;
				}
				else
				{
					return true;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Merges contiguous data into as few header/data pairs as possible. prevAddr holds the
		/// address just past the bytes gathered so far, so a header at that address continues the
		/// run, and any other address closes it and starts a new run at baseAddr. Example: header
		/// 00001000 with 0x10 data bytes, then header 00001010 with more data, gives one header
		/// 00001000 followed by all the bytes.
		/// </summary>
		private List<string> Aggregate(List<string> records)
		{
            
            List<string> aggregatedFwRecords = new List<string>();
            uint prevAddr = 0;
            uint baseAddr = 0;
            string concatenatedAcc = string.Empty;
            for (int i = 0; i < records.Count; i++)
            {
                if (records[i].Substring(0, 2) == "01")
                {
                    uint addr = uint.Parse(records[i].Substring(6, 8), System.Globalization.NumberStyles.HexNumber);

                    if (addr != prevAddr)
                    {
                        // we're closing previous accumulator
                        if (concatenatedAcc != string.Empty)
                        {
                            // A run over 65535 bytes cannot fit the four-digit length field, so it
                            // is cut into 32768-byte pieces. Each piece gets its own header, with
                            // baseAddr moved past the previous piece, so 70000 bytes become 32768,
                            // 32768 and 4464.
                            if (concatenatedAcc.Length / 2 > UInt16.MaxValue)
                            {
                                UInt16 limit = 32768;
                                while (concatenatedAcc.Length / 2 != 0)
                                {
                                    UInt16 sz = (concatenatedAcc.Length / 2 > limit) ? limit : (UInt16)(concatenatedAcc.Length / 2);
                                    aggregatedFwRecords.Add("010004" + baseAddr.ToString("X8"));
                                    aggregatedFwRecords.Add("02" + sz.ToString("X4") + concatenatedAcc.Substring(0, sz * 2));
                                    concatenatedAcc = concatenatedAcc.Remove(0, sz*2);
                                    baseAddr += sz;
                                }
                            }
                            else
                            {
                                aggregatedFwRecords.Add("010004" + baseAddr.ToString("X8"));
                                aggregatedFwRecords.Add("02" + (concatenatedAcc.Length / 2).ToString("X4") + concatenatedAcc);
                            }
                            concatenatedAcc = string.Empty;
                        }
                        baseAddr = addr;
                        prevAddr = addr;
                    }
                }
                else if (records[i].Substring(0, 2) == "02")
                {
                    // Data records are expected to follow a header with a nonzero address.
                    Trace.Assert(baseAddr != 0);
                    Trace.Assert(prevAddr != 0);

                    ushort count = ushort.Parse(records[i].Substring(2, 4), System.Globalization.NumberStyles.HexNumber);
                    // Only count bytes are taken; any characters after them are dropped.
                    string data = records[i].Substring(6, count * 2);
                    concatenatedAcc += data;
                    prevAddr += count;
                }
                else
                {
                    // Any other record type closes a nonempty run and then resets both addresses,
                    // so the next header starts a new run instead of continuing across this
                    // record.
                    if (concatenatedAcc != string.Empty)
                    {
                        if (concatenatedAcc.Length / 2 > UInt16.MaxValue)
                        {
                            UInt16 limit = 32768;
                            while (concatenatedAcc.Length / 2 != 0)
                            {
                                UInt16 sz = (concatenatedAcc.Length / 2 > limit) ? limit : (UInt16)(concatenatedAcc.Length / 2);
                                aggregatedFwRecords.Add("010004" + baseAddr.ToString("X8"));
                                aggregatedFwRecords.Add("02" + sz.ToString("X4") + concatenatedAcc.Substring(0, sz * 2));
                                concatenatedAcc = concatenatedAcc.Remove(0, sz*2);
                                baseAddr += sz;
                            }
                        }
                        else
                        {
                            aggregatedFwRecords.Add("010004" + baseAddr.ToString("X8"));
                            aggregatedFwRecords.Add("02" + (concatenatedAcc.Length / 2).ToString("X4") + concatenatedAcc);
                        }
                        concatenatedAcc = string.Empty;
                        baseAddr = 0;
                        prevAddr = 0;
                    }
                    // write records without data
                    aggregatedFwRecords.Add(records[i]);
                }
            }

            // The final run is split at 65535 bytes in the same way, so the length field stays
            // four digits wide.
            if (concatenatedAcc != string.Empty)
            {
                if (concatenatedAcc.Length / 2 > UInt16.MaxValue)
                {
                    UInt16 limit = 32768;
                    while (concatenatedAcc.Length / 2 != 0)
                    {
                        UInt16 sz = (concatenatedAcc.Length / 2 > limit) ? limit : (UInt16)(concatenatedAcc.Length / 2);
                        aggregatedFwRecords.Add("010004" + baseAddr.ToString("X8"));
                        aggregatedFwRecords.Add("02" + sz.ToString("X4") + concatenatedAcc.Substring(0, sz * 2));
                        concatenatedAcc = concatenatedAcc.Remove(0, sz*2);
                        baseAddr += sz;
                    }
                }
                else
                {
                    aggregatedFwRecords.Add("010004" + baseAddr.ToString("X8"));
                    aggregatedFwRecords.Add("02" + (concatenatedAcc.Length / 2).ToString("X4") + concatenatedAcc);
                }
                concatenatedAcc = string.Empty;
            }

            return aggregatedFwRecords;
            
		}

        /// <summary>
        /// Splits each data run into self-contained records, each a header and a data record joined
        /// into one string. The header address is advanced by the bytes already emitted, so every
        /// record names its own load address. Header-only records and other records are copied
        /// unchanged, and prevAddr comes from the latest header.
        /// </summary>
        private List<string> GenerateLinkLossResistantRecords(List<string> aggregatedFwRecords)
		{
			List<string> linkLossResistantFwRecords = new List<string>();

            uint prevAddr = 0;
            for (int i = 0; i < aggregatedFwRecords.Count; i++)
            {
                if (aggregatedFwRecords[i].Substring(0, 2) == "01")
                {
                    prevAddr = uint.Parse(aggregatedFwRecords[i].Substring(6, 8), System.Globalization.NumberStyles.HexNumber);
                }
                else if (aggregatedFwRecords[i].Substring(0, 2) == "02")
                {
                    Trace.Assert(prevAddr != 0);

                    ushort count = ushort.Parse(aggregatedFwRecords[i].Substring(2, 4), System.Globalization.NumberStyles.HexNumber);
                    string data = aggregatedFwRecords[i].Substring(6, count * 2);

                    while (data.Length / 2 > 0)
                    {
                        string headerRecord = "010004" + prevAddr.ToString("X8");
                        uint minN = 0; //bottom out
                        uint maxN;
                        // The search starts at the smaller of the remaining data and
                        // m_maxRecordSize.
                        if (data.Length / 2 <= m_maxRecordSize)
                        {
                            maxN = (uint)data.Length / 2;  //consider whole data length
                        }
                        else
                        {
                            maxN = m_maxRecordSize;
                        }

                        // Binary search: minN is the largest size known to fit (0 at first) and
                        // maxN is the upper bound, and the search stops once they are at most one
                        // apart. If the whole remainder fits on the first try, minN becomes maxN
                        // and the search ends at once. Otherwise, starting from 756 it tries 378,
                        // then 567 if 378 fits or 189 if not.
                        uint N = maxN;

                        string concatenatedRecord = string.Empty;

                        // check whether maxN is the answer
                        while (true)
                        {
                            concatenatedRecord = "02" + N.ToString("X4") + data.Substring(0, (int)N * 2);
                            if (CheckConcatenation(headerRecord, concatenatedRecord) == false)
                            {
                                if (maxN - minN <= 1)
                                {
                                    break;
                                }

                                if (N < maxN)
                                {
                                    maxN = N;
                                }
                                N = maxN - (maxN - minN) / 2;
                                continue;
                            }
                            else
                            {
                                if (N > minN)
                                {
                                    minN = N;
                                }

                                if (maxN - minN <= 1)
                                {
                                    break;
                                }
                                N = minN + (maxN - minN) / 2;
                                continue;
                            }
                        }

                        // Only a chunk shorter than the remaining data is cut down; the final
                        // piece of a run keeps its exact size.
                        if (data.Length / 2 > minN)
                        {
                            minN = (uint)Util.RoundDownN(128, (int)minN);    //round down to a multiple of 128
                        }
                        // Expects at least one multiple of 128 bytes to fit whenever the remainder
                        // needs more than one chunk.
                        Trace.Assert(minN != 0);

                        // write found data size
                        string concatenatedRecordFinal = "02" + minN.ToString("X4") + data.Substring(0, (int)minN * 2);

                        linkLossResistantFwRecords.Add(Concatenate(headerRecord, concatenatedRecordFinal));

                        data = data.Remove(0, (int)minN * 2);
                        // The next chunk's header starts right after this chunk's bytes.
                        prevAddr += minN;
                    }
                }
                else
                {
                    // write records without data
                    linkLossResistantFwRecords.Add(aggregatedFwRecords[i]);
                }
            }

			return linkLossResistantFwRecords;
		}

        /// <summary>
        /// Repeatedly merges neighbouring records while the joined pair still fits in one message.
        /// A merge writes the joined string into slot i+1 and sets slot i to null, so the merged
        /// record can absorb the next one in the same pass. The nulls are then removed, and another
        /// pass runs whenever the count fell; the loop stops after a pass with no merge.
        /// </summary>
        private List<string> Compress(List<string> linkLossResistantFwRecords)
		{
			List<string> aggregatedFwRecords = new List<string>(linkLossResistantFwRecords);

			bool retry;
			do
			{
				retry = false;

				for (int i = 0; i < aggregatedFwRecords.Count - 1; i++)
				{
					if (CheckConcatenation(aggregatedFwRecords[i], aggregatedFwRecords[i + 1]))
					{
						aggregatedFwRecords[i + 1] = Concatenate(aggregatedFwRecords[i], aggregatedFwRecords[i + 1]);
						aggregatedFwRecords[i] = null;
					}
				}

				var temp = new List<string>();
				foreach (var item in aggregatedFwRecords)
				{
					if (item != null)
						temp.Add(item);
				}

				if (temp.Count < aggregatedFwRecords.Count)
				{
					retry = true;
				}

				aggregatedFwRecords = new List<string>(temp);
			} while (retry);

			return aggregatedFwRecords;
		}

        /// <summary>
        /// The builder and firmwareOid are stored before the stages run, because every size test
        /// builds a message with them. The key id given to the builder is 0x03 for DES_128 and 0x01
        /// for any other model.
        /// </summary>
        public void Analyze(List<string> records, SecurityModel securityModel=SecurityModel.AES_128, string engineId = "2B0601040181E438010103050C01", string username= "2B0601040181E438010104080C", string firmwareOid= "03010100")
        {
            byte priv_key_id= (securityModel == SecurityModel.DES_128) ? (byte)(0x03):(byte)(0x01);
            this.firmwareOid = firmwareOid;
            this.snmpV3 = new SnmpV3(m_maxRecordSize, priv_key_id);
            this.snmpV3.SetConfiguration("11121314212223243132333441424344", "11121314212223243132333441424344", engineId, username);
            Console.WriteLine("non-aggregated records count = " + records.Count);

            var aggregatedFwRecords = Aggregate(records);

            Console.WriteLine("aggregated records count = " + aggregatedFwRecords.Count);

            var linkLossResistantFwRecords = GenerateLinkLossResistantRecords(aggregatedFwRecords);

            Console.WriteLine("link-loss-resistant snmp-compatible records count = " + linkLossResistantFwRecords.Count);

            var compressedFwRecords = Compress(linkLossResistantFwRecords);

            Console.WriteLine("compressed snmp-compatible records count = " + compressedFwRecords.Count);

            // Records is replaced only after all three stages have finished.
            Records = compressedFwRecords;
        }
    }
}
