using System;
using System.IO;
using System.Collections.Generic;

namespace QuaroFen.FileReaders {
    /// <summary>
    /// Base for readers that load a file as a list of lines and let a subclass turn them into
    /// records.
    /// </summary>
    public abstract class BaseTextFileReader : IFileReader {

        #region Data Members
        protected List<string> fileContents;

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
            using (StreamReader reader = new StreamReader(filePath)) {
                // A fresh list per load keeps lines from a previous file out of this one.
                fileContents = new List<string>();
                while (!reader.EndOfStream) {
                    // ReadLine strips the line terminator, so records never carry line endings.
                    fileContents.Add(reader.ReadLine());
                }
            }
            // An empty file gives an empty, non-null list, which subclasses may still accept.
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
