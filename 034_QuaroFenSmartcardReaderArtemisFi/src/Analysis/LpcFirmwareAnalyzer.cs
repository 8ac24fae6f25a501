using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using log4net;

using QuaroFen.Smartcard.Reader.Artemis.Firmware.Analysis;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware.Analysis
{
    /// <summary>
    /// Turns a list of hex-text loader records into records that each begin with their own target
    /// address, so a transfer cut between records needs no earlier state to resume. Each record is
    /// a two-hex-digit tag, a four-hex-digit byte count, then the payload as hex text.
    /// </summary>
    public class LpcFirmwareAnalyzer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LpcFirmwareAnalyzer"/> class.
        /// </summary>
        public LpcFirmwareAnalyzer()
        {
        }

        #region LOGGING
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        /// <summary>
        /// Data bytes allowed per load-data record before the fit check. 0xF0 leaves room for the
        /// 7-byte address record and the 3-byte load header inside 0x100 bytes: 7 + 3 + 240 = 250.
        /// </summary>
        private uint m_MaxLoadRecordSize = 0xF0;
        /// <summary>
        /// Upper bound in bytes for one emitted record. The hex text length is halved before it is
        /// compared with this.
        /// </summary>
        private uint m_TotalRecordSize = 0x100;

        /// <summary>
        /// Gets or sets the size of the maximum load record.
        /// </summary>
        /// <value>The size of the maximum load record.</value>
        public uint MaxLoadRecordSize
        {
            get
            {
                return m_MaxLoadRecordSize;
            }
            // The fit search cuts back any value above 246, since 7 + 3 + 246 = 256 is the largest
            // record that fits.
            set
            {
                m_MaxLoadRecordSize = value;
            }
        }

        /// <summary>
        /// Gets the records.
        /// </summary>
        /// <value>The records.</value>
        public List<string> Records { get; protected set; }


        /// <summary>
        /// Concatenate the specified inputs.
        /// </summary>
        /// <param name="input1">The input1.</param>
        /// <param name="input2">The input2.</param>
        /// <returns>Concatenated string.</returns>
        private string Concatenate(string input1, string input2)
        {
            return input1 + input2;
        }

        /// <summary>
        /// Checks whether the two string can be concatenated.
        /// </summary>
        /// <param name="input1">The input1.</param>
        /// <param name="input2">The input2.</param>
        /// <returns></returns>
        private Boolean CheckConcatenation(string input1, string input2)
        {
            try
            {
                // Two hex characters make one byte, so a 512-character string is exactly 0x100
                // bytes and still passes.
                if ((((Concatenate(input1, input2)).Length) / 2) <= m_TotalRecordSize)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds an address record and a load-data record for a run, in 0x8000-byte pieces when the
        /// run is too long for the 16-bit length field.
        /// </summary>
        private void AddLoadRun(List<string> output, UInt32 address, string run)
        {
            bool split = (run.Length / 2) > 0xFFFF;
            while (run.Length != 0)
            {
                int size = split ? Math.Min(run.Length / 2, 0x8000) : run.Length / 2;
                output.Add("010004" + address.ToString("X8"));
                output.Add("02" + size.ToString("X4") + run.Substring(0, size * 2));
                run = run.Remove(0, size * 2);
                address += (UInt32)size;
            }
        }

        /// <summary>
        /// Aggregates the specified records.
        /// </summary>
        /// <param name="records">The records.</param>
        /// <returns></returns>
        private List<string> Aggregate(List<string> records)
        {
            // Merges runs of load-data records whose addresses follow on from each other into one
            // address record and one load-data record. Any other tag closes the run and is copied
            // through in its place.
            List<string> aggregatedFwRecords = new List<string>();
            // The expected address is the one just past the data collected so far. The current
            // address is where the run starts.
            UInt32 expectedDataRecordLoadAddress = 0; // for verifying load-data record address continuity
            UInt32 currentDataRecordLoadAddress = 0;  // for verifying load-data record address continuity
            bool sessionAddressSet = false;           // address zero is a valid target, so it cannot mean "none"
            String aggregator = string.Empty;

            for (int index = 0; index < records.Count; index++)
            {
                // Set-Session-Target-Address
                if (records[index].Substring(0, 2) == "01")
                {
                    UInt32 sessionAddress = UInt32.Parse(records[index].Substring(6, 8), NumberStyles.HexNumber);
                    sessionAddressSet = true;

                    // the new session target address can be duplicated with previous session target address due to 
                    // data record being split because of the data record length limit
                    if (sessionAddress != expectedDataRecordLoadAddress)
                    {
                        // An address that differs from the expected one starts a new run, so the
                        // pending run is written out first at its own start address. An address
                        // equal to the expected one is dropped, which joins the split pieces back
                        // together.
                        if (aggregator != string.Empty)
                        {
                            AddLoadRun(aggregatedFwRecords, currentDataRecordLoadAddress, aggregator);
                            aggregator = string.Empty;
                        }
                        currentDataRecordLoadAddress = sessionAddress;
                        expectedDataRecordLoadAddress = sessionAddress;
                    }
                }
                // Load-Data
                else if (records[index].Substring(0, 2) == "02")
                {
                    //we should have set-session-target-address before
                    System.Diagnostics.Trace.Assert(sessionAddressSet);

                    // The length is a byte count, and the payload is twice that many hex
                    // characters.
                    UInt16 length = UInt16.Parse(records[index].Substring(2, 4), NumberStyles.HexNumber);
                    string data = records[index].Substring(6, length * 2);
                    aggregator += data;

                    // Example: a run at 0x1000 with records of 0x40 and 0x20 bytes expects its
                    // next address at 0x1060.
                    expectedDataRecordLoadAddress += length;
                }
                else
                {
                    // complete aggregating and insert the result
                    if (aggregator != string.Empty)
                    {
                        // if the aggregated record is too long, then split them
                        if ((aggregator.Length / 2) > 0xFFFF)
                        {
                            // The length field holds only 16 bits, so a run above 0xFFFF bytes is
                            // cut into 0x8000-byte pieces, each with its own address record. For
                            // example, 0x18000 bytes at 0x1000 gives pieces at 0x1000, 0x9000 and
                            // 0x11000.
                            UInt16 maximumDataSizeForEachRecord = 0x8000;
                            while ((aggregator.Length / 2) != 0)
                            {
                                UInt16 actualDataSizeForEachRecord = ((aggregator.Length / 2) > maximumDataSizeForEachRecord) ?
                                     maximumDataSizeForEachRecord : ((UInt16)(aggregator.Length / 2));
                                aggregatedFwRecords.Add("010004" + currentDataRecordLoadAddress.ToString("X8"));
                                aggregatedFwRecords.Add("02" + actualDataSizeForEachRecord.ToString("X4") + aggregator.Substring(0, actualDataSizeForEachRecord * 2));
                                aggregator = aggregator.Remove(0, actualDataSizeForEachRecord * 2);
                                currentDataRecordLoadAddress += actualDataSizeForEachRecord;
                            }
                        }
                        else
                        {
                            aggregatedFwRecords.Add("010004" + currentDataRecordLoadAddress.ToString("X8"));
                            aggregatedFwRecords.Add("02" + (aggregator.Length / 2).ToString("X4") + aggregator);
                        }

                        aggregator = string.Empty;

                        // reset the state used for aggregation
                        currentDataRecordLoadAddress = 0;
                        sessionAddressSet = false;
                        // Clears the run state, so the next load-data must follow an address
                        // record, which the asserts check.
                        expectedDataRecordLoadAddress = 0;
                    }

                    // add the record in sequence
                    aggregatedFwRecords.Add(records[index]);
                }
            }

            // complete aggregating and insert the result
            if (aggregator != string.Empty)
            {
                // A run still open when the input ends is written out here.
                AddLoadRun(aggregatedFwRecords, currentDataRecordLoadAddress, aggregator);
                aggregator = string.Empty;
            }

            return aggregatedFwRecords;
        }

        /// <summary>
        /// Generates the link loss resistant records.
        /// </summary>
        /// <param name="aggregatedFwRecords">The aggregated fw records.</param>
        /// <returns></returns>
        private List<string> GenerateLinkLossResistantRecords(List<string> aggregatedFwRecords)
        {
            // Splits each load-data record into chunks. Each output entry holds its address record
            // and its load record in one string, so every entry stands on its own.
            List<string> linkLossResistantRecords = new List<string>();
            UInt32 currentDataRecordLoadAddress = 0;  // for verifying load-data record address continuity
            bool sessionAddressSet = false;

            for (int index = 0; index < aggregatedFwRecords.Count; index++)
            {
                // Set-Session-Target-Address
                if (aggregatedFwRecords[index].Substring(0, 2) == "01")
                {
                    // generate Set-Target-Session-Address based on maximum load record size
                    currentDataRecordLoadAddress = UInt32.Parse(aggregatedFwRecords[index].Substring(6, 8), NumberStyles.HexNumber);
                    sessionAddressSet = true;
                }
                // Load-Data
                else if (aggregatedFwRecords[index].Substring(0, 2) == "02")
                {
                    // we should have set-session-target-address before
                    System.Diagnostics.Trace.Assert(sessionAddressSet);

                    UInt16 length = UInt16.Parse(aggregatedFwRecords[index].Substring(2, 4), NumberStyles.HexNumber);
                    string data = aggregatedFwRecords[index].Substring(6, length * 2);

                    while ((data.Length / 2) > 0)
                    {
                        // These 7 bytes (tag, length 0004 and a 4-byte address) count against the
                        // 0x100 limit together with the chunk.
                        string setSessionTargetAddressRecord = "010004" + currentDataRecordLoadAddress.ToString("X8");

                        // find the maximum number of bytes for each load-data record which can fit in per link loss resistant record
                        //
                        UInt32 lowerBound = 0;
                        // Binary search for the largest chunk, at most MaxLoadRecordSize, whose
                        // address record and load record together fit m_TotalRecordSize. The
                        // search tries the upper bound first, so with the default 0xF0 the first
                        // two tries fit and it stops at once.
                        UInt32 upperBound = (data.Length / 2) > m_MaxLoadRecordSize ? m_MaxLoadRecordSize : (UInt32)(data.Length / 2);
                        UInt32 mid = upperBound;

                        while (true)
                        {
                            string loadDataRecord = "02" + mid.ToString("X4") + data.Substring(0, (Int32)mid * 2);

                            if (CheckConcatenation(setSessionTargetAddressRecord, loadDataRecord))
                            {
                                // we have an answer
                                if (upperBound - lowerBound <= 1)
                                {
                                    // This is reached when the upper bound is 1, with one byte
                                    // left, and that single byte becomes the chunk.
                                    if (lowerBound == 0)
                                    {
                                        lowerBound = upperBound;
                                    }
                                    break;
                                }
                                if (mid > lowerBound)
                                {
                                    lowerBound = mid;
                                }
                                mid = lowerBound + (upperBound - lowerBound) / 2;
                            }
                            else
                            {
                                // we have an answer from the previous iteration
                                if (upperBound - lowerBound <= 1)
                                {
                                    if (lowerBound == 0)
                                    {
                                        lowerBound = upperBound;
                                    }
                                    break;
                                }
                                if (mid < upperBound)
                                {
                                    upperBound = mid;
                                }
                                mid = upperBound - (upperBound - lowerBound) / 2;
                            }
                        }
                        UInt32 willingToFitLength = lowerBound;
                        System.Diagnostics.Trace.Assert(willingToFitLength > 0);

                        string link_loss_resistant_fw_record = "02" + willingToFitLength.ToString("X4") + data.Substring(0, (Int32)willingToFitLength * 2);

                        linkLossResistantRecords.Add(Concatenate(setSessionTargetAddressRecord, link_loss_resistant_fw_record));

                        data = data.Remove(0, (Int32)willingToFitLength * 2);

                        // Example: 500 bytes at 0x2000 with the defaults become chunks of 240, 240
                        // and 20 bytes at 0x2000, 0x20F0 and 0x21E0.
                        currentDataRecordLoadAddress += willingToFitLength;
                    }
                }
                else
                {
                    // add the record in sequence
                    linkLossResistantRecords.Add(aggregatedFwRecords[index]);
                }
            }
            return linkLossResistantRecords;
        }

        /// <summary>
        /// Compresses the records.
        /// </summary>
        /// <param name="linkLossResistantFwRecords">The link loss resistant fw records.</param>
        /// <returns></returns>
        private List<string> Compress(List<string> linkLossResistantFwRecords)
        {
            // Works on a copy, so the caller's list is left as it was. Neighbouring entries are
            // merged while the joined string stays within 0x100 bytes. Within one pass a merged
            // entry can absorb the next one as well, and passes repeat until one removes nothing.
            List<string> records = new List<string>(linkLossResistantFwRecords);
            bool changeMade;

            // find links where the two strings are touching and,
            // if the concatenated record fits into the total record size, concatenate them;
            do
            {
                changeMade = false;
                int index;
                // perform concatenation
                for (index = 0; index < (records.Count - 1); index++)
                {
                    if (CheckConcatenation(records[index], records[index + 1]))
                    {
                        records[index + 1] = Concatenate(records[index], records[index + 1]);
                        // Null marks an entry that has been moved into its neighbour; it is
                        // dropped below.
                        records[index] = null;
                    }
                }

                // remove the elements whose string has been invalidated due to null assignment above 
                List<string> concatenateResult = new List<string>();
                foreach (string record in records)
                {
                    if (record != null)
                    {
                        concatenateResult.Add(record);
                    }
                }

                // Fewer entries means something merged, so another pass may merge more.
                if (concatenateResult.Count < records.Count)
                {
                    changeMade = true;
                }

                // move to next iteration
                records = new List<string>(concatenateResult);
            }
            while (changeMade);

            return records;
        }

        /// <summary>
        /// Analyzes the specified records.
        /// </summary>
        /// <param name="records">The records.</param>
        public void Analyze(List<string> records)
        {
            // Aggregating first lets each chunk fill across the original record boundaries;
            // splitting alone would keep every short original record. The counts go to the
            // console, not to the log.
            Console.WriteLine("non-aggregated records count = " + records.Count);
            List<string> aggregatedFwRecords = Aggregate(records);
            Console.WriteLine("aggregated records count = " + aggregatedFwRecords.Count);
            List<string> linkLossResistantFwRecords = GenerateLinkLossResistantRecords(aggregatedFwRecords);
            Console.WriteLine("link-loss-resistant records count = " + linkLossResistantFwRecords.Count);
            Records = linkLossResistantFwRecords;
        }
    }
}
