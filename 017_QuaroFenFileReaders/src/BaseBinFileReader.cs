using System;
using System.IO;
using System.Collections.Generic;

namespace QuaroFen.FileReaders {
    /// <summary>
    /// Base for readers that load a whole file as one uppercase-or-lowercase hex string (two
    /// characters per byte) and let a subclass split it into records.
    /// </summary>
    public abstract class BaseBinFileReader : IFileReader {

        #region Data Members

        protected string fileContents;

        protected List<string> records;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the stored file records.
        /// </summary>
        public List<string> Records {
            get {
                if (records == null) {
                    records = new List<string>();
                }
                return records;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads and parses a file into records.
        /// </summary>
        /// <param name="filePath">The file to load.</param>
        public virtual void Load(string filePath) {
            Guard.Against<ArgumentException>(!File.Exists(filePath), String.Format("File : {0} does not exist.", filePath));

            // Records are cleared before reading, so a failed open leaves the list empty rather
            // than holding the previous file's records.
            Records.Clear();
            byte[] bin = null;
            using (FileStream stream = new FileStream(filePath, FileMode.Open)) {
                bin = new byte[stream.Length];
                stream.Read(bin, 0, bin.Length);
            }
            // Every byte becomes two hex characters, so subclasses work in character counts that
            // are twice the byte counts.
            fileContents = Util.ByteArrayToHexString(bin);
            // An empty file yields an empty hex string, which the subclasses' guards reject with
            // InvalidOperationException.
            BuildRecords();
        }

        /// <summary>
        /// Read all of the records in a file.
        /// </summary>
        /// <param name="filePath">The file to read.</param>
        /// <returns>Returns the list of records.</returns>
        public virtual List<string> Read(string filePath) {
            Load(filePath);
            return Records;
        }

        protected abstract void BuildRecords();

        #endregion

    }
}
