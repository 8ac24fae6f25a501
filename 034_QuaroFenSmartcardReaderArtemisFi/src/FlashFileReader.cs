/*
 * Turns a hex record file into a list of command messages for a flash update, each stored as a hex
 * string in Records. Load joins the data of every line that starts with a colon into one hex
 * string, and GetDataChunk then cuts bytes from that string as it goes. The first 24 bytes are
 * sent first and the last 8 bytes are held back as a checksum. The rest goes out in repeated runs
 * of one 0x88-byte chunk and then up to three 128-byte chunks. The checksum is sent last, with the
 * validate instruction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware
{
    public class FlashFileReader : QuaroFen.FileReaders.IFileReader
    {
        const int MaxRecordSize = 0x88;
        const int CheckSumSize = 8;
        const byte FlashUpdateCla = 0xC0;
        const byte FlashUpdateIns = 0x20;
        const byte FlashValidateIns = 0x22;

        #region Constructor

        public FlashFileReader()
        {
            Records = new List<string>();
        }

        #endregion

        #region Public Members

        public List<string> Records { get; private set; }

        public void Load(string filePath)
        {
            Guard.Against<ArgumentException>(!File.Exists(filePath),
                string.Format("File : {0} does not exist.", filePath));
            // Records is the same list instance across calls, so each Load throws away the records
            // built before.
            Records.Clear();

            string dataToRead;

            using (StreamReader sr = new StreamReader(filePath))
            {
                StringBuilder hex = new StringBuilder();

                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.StartsWith(":"))
                    {
                        int nRecordDataLen = int.Parse(line.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                        // Drops the leading colon and the next three characters, and takes out
                        // spaces so that only hex digits are left.
                        line = line.Remove(0, 4).Replace(" ", "");
                        hex.Append(line);
                    }
                }
                dataToRead = hex.ToString();
            }

            AddApduRecord(FlashUpdateIns, GetDataChunk(ref dataToRead, 24));
            // Takes the last 16 hex characters, which are 8 bytes, from the end before the
            // chunking starts, so they are not sent as flash data.
            byte[] checkSum = GetDataChunk(ref dataToRead, CheckSumSize, dataToRead.Length - (CheckSumSize*2));

            // Example with 600 bytes left: 136, then 128 three times, leaves 80. On the next pass
            // 80 is below 136, so it goes out whole and the loop ends.
            while (dataToRead.Length > 1)
            {
                if (((dataToRead.Length) / 2) >= MaxRecordSize)
                {
                    AddApduRecord(FlashUpdateIns, GetDataChunk(ref dataToRead, MaxRecordSize));
                }

                for (int xxx = 0; xxx < 3; xxx ++ )
                {
                    if (((dataToRead.Length) / 2) >= 128)
                    {
                        AddApduRecord(FlashUpdateIns, GetDataChunk(ref dataToRead, 128));
                    }
                    else if (dataToRead.Length > 1)
                    {
                        AddApduRecord(FlashUpdateIns, GetDataChunk(ref dataToRead, dataToRead.Length / 2));
                    }
                }
            }

            AddApduRecord(FlashValidateIns, checkSum);

            // A single hex digit left over cannot become a byte, so the loop stops with it still
            // there, and Load throws.
            if (dataToRead.Length > 0)
            {
                throw new Exception("Read was incomplete. Data still exists.");
            }
        }

        /// <summary>
        /// Returns the live Records list itself, so a later Load also clears the list the caller
        /// holds.
        /// </summary>
        public List<string> Read(string filePath)
        {
            Load(filePath);

            return Records;
        }

        #endregion

        #region Private Members

        private void AddApduRecord(byte apduIns, byte[] payload)
        {
            CommandAPDU commandApdu = new CommandAPDU(FlashUpdateCla,
                apduIns, (byte)0x00, (byte)0x00, payload);
            Records.Add(commandApdu.ToHexString());
        }

        /// <summary>
        /// data is passed by ref so that the chunk it takes is removed from the caller's string.
        /// size is a count of bytes, which is twice as many hex characters.
        /// </summary>
        private byte[] GetDataChunk(ref string data, int size, int startPos = 0)
        {
            var result = Util.HexStringToByteArray(data.Substring(startPos, size*2));
            data = data.Remove(startPos, size*2);
            return result;
        }

        #endregion
    }
}
