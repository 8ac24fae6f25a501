/*
 * Makes each text line read by BaseTextFileReader one record, unchanged and in file order. An
 * empty file gives an empty record list, because the check only rejects null contents.
 */
using System;
using System.Collections.Generic;

namespace QuaroFen.FileReaders {
    public class RawTextFileReader : BaseTextFileReader {
        #region Overridden Methods

        protected override void BuildRecords() {
            Guard.Against<InvalidOperationException>(fileContents == null, "Cannot build file records util the file contents have been loaded.");

            Records.Clear();
            Records.AddRange(fileContents);           
        }

        #endregion
    }
}
