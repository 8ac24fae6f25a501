/*
 * Cuts the loaded firmware bytes into length-prefixed records and stores each one back as a hex
 * string. Each record is one byte followed by a 16-bit length that Util.GetUInt16 reads.
 */
using System;

namespace QuaroFen.FileReaders {
    public class FirmwareFileReader : BaseBinFileReader {
        #region Overridden Methods

        protected override void BuildRecords() {
            Guard.Against<InvalidOperationException>(String.IsNullOrEmpty(fileContents), "Cannot build file records util the file contents have been loaded.");
            Records.Clear();
            byte[] contents = Util.HexStringToByteArray(fileContents);

            int offset = 0;
            while (offset < contents.Length) {
                // The three header bytes are added to the stored length, so a length of 5 makes an
                // 8-byte record and moves offset from 0 to 8.
                int recordLength = Util.GetUInt16(contents, offset + 1) + 3;
                byte[] record = new byte[recordLength];
                System.Array.Copy(contents, offset, record, 0, recordLength);
                Records.Add(Util.ByteArrayToHexString(record));
                offset += recordLength;
            }
        }

        #endregion
    }
}
