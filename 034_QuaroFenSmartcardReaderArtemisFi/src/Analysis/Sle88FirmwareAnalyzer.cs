/*
 * Splits an ordered list of hex-string records into consecutive batches for an updater that takes
 * maxUpdaterSize bytes, with each record counting as half its string length. Analyze clears and
 * refills the list that Records returns, keeping the records in order. RecordInfo just holds a
 * tag, an address and a data array.
 */
using System.Collections.Generic;
using QuaroFen;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware.Analysis
{
    public class RecordInfo
    {
        public byte Tag;
        public int Address;
        public byte[] Data;

        public RecordInfo(byte t, int a, byte[] d)
        {
            Tag = t;
            Address = a;
            Data = d;
        }

    }
    public class Sle88FirmwareAnalyzer
    {
        public void Analyze(int maxUpdaterSize, List<string> records)
        {
            _splitedRecords.Clear();

            int index = 0;
            while (index < records.Count)
            {
                int recordsSize = 0;
                List<string> splitRecords = new List<string>();
                for (int i = index; i < records.Count; i++)
                {
                    // Example with a limit of 100: records of 60, 30 and 30 bytes give batches of
                    // 90 and 30 bytes, because adding the third record to the first batch would
                    // make 120.
                    recordsSize += records[i].Length / 2;
                    if (recordsSize > maxUpdaterSize && splitRecords.Count > 0)
                    {
                        // A single record larger than maxUpdaterSize forms a batch of its own, so
                        // index always advances and no empty batch is added.
                        break;
                    }
                    splitRecords.Add(records[i]);
                    index++;
                }
                _splitedRecords.Add(splitRecords);
            }
        }

        /// <summary>
        /// Returns the same list object each time, so a later Analyze call changes what earlier
        /// callers hold.
        /// </summary>
        public List<List<string>> Records { get { return _splitedRecords; } }
        private List<List<string>> _splitedRecords = new List<List<string>>();
    }

}
