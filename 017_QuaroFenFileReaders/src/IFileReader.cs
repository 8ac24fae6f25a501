using System.Collections.Generic;

namespace QuaroFen.FileReaders {
    /// <summary>
    /// Common contract for readers that turn a file into a list of string records.
    /// </summary>
    public interface IFileReader {
       
        /// <summary>
        /// Gets the file records.
        /// </summary>
        List<string> Records { get; }

        /// <summary>
        /// Loads a specified file into memory and parses it into records.
        /// </summary>
        /// <param name="file">Path of the file</param>
        void Load(string file);

        /// <summary>
        /// Loads and parses a file, returning its records.
        /// </summary>
        /// <param name="file">Path of the file</param>
        List<string> Read(string file);
    }
}
