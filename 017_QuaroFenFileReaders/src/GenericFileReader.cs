/*
 * Splits the loaded hex text into records of RecordSize bytes, 64 unless it is changed, and keeps
 * a shorter remainder as the final record.
 */
using System;
using System.Collections.Generic;

namespace QuaroFen.FileReaders {
    public class GenericFileReader : BaseBinFileReader {

        #region Data Members

        private const int DEFAULT_CHUNK_SIZE = 64;

        /// <summary>
        /// BuildRecords reads this on each run, so a change takes effect on the next Load. A value
        /// of zero or less skips splitting and keeps the whole file as one record.
        /// </summary>
        private int _recordSize;

        #endregion

        #region Constructors

        public GenericFileReader() {
            _recordSize = GenericFileReader.DEFAULT_CHUNK_SIZE;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets how large the file 'chunks' are.
        /// </summary>
        public int RecordSize {
            get { return _recordSize; }
            set { _recordSize = value; }
        }

        #endregion

        #region Method Overrides

        protected override void BuildRecords() {
            Guard.Against<InvalidOperationException>(String.IsNullOrEmpty(fileContents), "Cannot build file records util the file contents have been loaded.");

            Records.Clear();
            // With RecordSize 10 and 25 bytes (50 characters), two 20-character chunks are cut,
            // and the last 10 characters become a 5-byte record.
            while (_recordSize > 0 && (fileContents.Length / 2) > _recordSize) {
                string chunk = fileContents.Substring(0, (2 * _recordSize));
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
