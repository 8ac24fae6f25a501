using System;

namespace QuaroFen.FileReaders {
    /// <summary>
    /// Splits the image into length-prefixed records: one byte, a 16-bit length, then that many
    /// bytes.
    /// </summary>
    public class FirmwareFileReader : BaseBinFileReader {
        #region Overridden Methods

        protected override void BuildRecords() {
            Guard.Against<InvalidOperationException>(String.IsNullOrEmpty(fileContents), "Cannot build file records util the file contents have been loaded.");
            Records.Clear();
            byte[] contents = Util.HexStringToByteArray(fileContents);

            int leftToRead = 0;
            while (leftToRead < contents.Length) {
                // The record spans its length field plus the three header bytes, so a length of 10
                // gives a 13-byte record.
                int num = Util.GetUInt16(contents, leftToRead + 1) + 3;
                byte[] array = new byte[num];
                System.Array.Copy(contents, leftToRead, array, 0, num);
                Records.Add(Util.ByteArrayToHexString(array));
                // The offset moves to the next header; a truncated last record makes Array.Copy
                // throw.
                leftToRead += num;
            }
        }

        #endregion
    }
}
