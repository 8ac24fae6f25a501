/*
 * Reads a text file as pairs of lines, a message and then its expected status. It keeps both lines
 * in Records in file order, and also as StaticSnmpRecord pairs in a list that is made again on
 * each build.
 */
using System;
using System.Collections.Generic;
using QuaroFen.FileReaders;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware {
    public class StaticSnmpFileReader : BaseTextFileReader {
        public List<StaticSnmpRecord> SnmpRecords { get; private set; }

        protected override void BuildRecords() {
            Guard.Against<InvalidOperationException>(fileContents == null, "Cannot build file records util the file contents have been loaded.");
            Records.Clear();
            SnmpRecords = new List<StaticSnmpRecord>();

            for (int i = 0; i < fileContents.Count; i++) {
                string message = fileContents[i];
                // The index moves forward here as well as in the loop header, so each pass uses
                // two lines.
                string expectedStatus = fileContents[++i];
                Records.Add(message);
                Records.Add(expectedStatus);
                SnmpRecords.Add( new StaticSnmpRecord(message, expectedStatus) );
            }
        }
    }
}
