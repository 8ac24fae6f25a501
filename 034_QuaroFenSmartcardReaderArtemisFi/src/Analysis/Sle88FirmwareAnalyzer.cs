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
        /// <summary>
        /// Records are hex strings, so Length / 2 is the byte count. A batch closes before the
        /// record that would push it past maxUpdaterSize.
        /// </summary>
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
                    recordsSize += records[i].Length / 2;
                    if (recordsSize > maxUpdaterSize)
                    {
                        // A single record larger than maxUpdaterSize is never added and index does
                        // not advance, so the loop keeps adding empty batches and never ends.
                        break;
                    }
                    splitRecords.Add(records[i]);
                    index++;
                }
                _splitedRecords.Add(splitRecords);
            }
        }

        public List<List<string>> Records { get { return _splitedRecords; } }
        private List<List<string>> _splitedRecords = new List<List<string>>();
    }

}
