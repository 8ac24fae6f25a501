/*
 * Splits the hex text loaded by BaseBinFileReader into records of 64 bytes (128 hex characters),
 * with any shorter remainder kept as the last record.
 */
using System;
using System.Collections.Generic;

namespace QuaroFen.FileReaders {
    public class BinaryFileReader : BaseBinFileReader {
        #region Overridden Methods

        protected override void BuildRecords() {
            Guard.Against<InvalidOperationException>(String.IsNullOrEmpty(fileContents), "Cannot build file records util the file contents have been loaded.");

            Records.Clear();
            // A 150-byte file gives 300 characters: two 128-character chunks are cut, and the last
            // 44 characters are added by the tail check.
            while ((fileContents.Length / 2) > 64) {
                string chunk = fileContents.Substring(0, 128);
                fileContents = fileContents.Remove(0, chunk.Length);
                Records.Add(chunk);
            }
            if ((fileContents.Length / 2) > 0) {
                Records.Add(fileContents);
            }
        }

        #endregion
    }
}
