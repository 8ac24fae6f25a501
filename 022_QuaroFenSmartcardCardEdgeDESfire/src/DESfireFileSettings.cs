/*
 * Decodes a hex string of file settings, two characters per byte, into typed read-only fields. The
 * first four bytes give file type, communication settings and access rights, and the file type
 * then picks which of three layouts the remaining characters follow. Fields belonging to the
 * layouts not chosen keep their defaults of 0 or false.
 */
using System;
using System.Text;
using System.Globalization;
using QuaroFen;

namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    public class DESfireFileSettings
    {

        private DESfireFileType fileType;
        private DESfireCommunicationSettings commSettings;
        private DESfireAccessRights accessRights;
        private uint fileSize;

        private int lowerLimit;
        private int upperLimit;
        private int value;
        private bool limitedCreditEnabled;
        private bool freeGetValueEnabled;

        private int recordSize;
        private int maxNumberRecords;
        private int currentNumberRecords;

        public DESfireFileSettings(string fileSettings) {
            fileType = (DESfireFileType)byte.Parse(fileSettings.Substring(0, 2), NumberStyles.HexNumber);
            commSettings = (DESfireCommunicationSettings) byte.Parse(fileSettings.Substring(2, 2), NumberStyles.HexNumber);
            // Characters 4-7 hold the two access-rights bytes; Util.Swap2 is applied before
            // DESfireAccessRights receives the value, as Swap3 and Swap4 are on the wider fields
            // below.
            ushort acessRightsHex = Util.Swap2(ushort.Parse(fileSettings.Substring(4, 4), NumberStyles.HexNumber));
            accessRights = new DESfireAccessRights(acessRightsHex);

            switch (fileType)
            {
                case DESfireFileType.Value:

                    // Each limit or value takes 8 characters (4 bytes), and the uint-to-int cast
                    // is unchecked, so eight F characters become -1. A value-file string needs at
                    // least 34 characters or Substring throws.
                    lowerLimit = (int) Util.Swap4(uint.Parse(fileSettings.Substring(8, 8), NumberStyles.HexNumber));
                    upperLimit = (int)Util.Swap4(uint.Parse(fileSettings.Substring(16, 8), NumberStyles.HexNumber));
                    value = (int)Util.Swap4(uint.Parse(fileSettings.Substring(24, 8), NumberStyles.HexNumber));
                    byte limitedCreditOptions = byte.Parse(fileSettings.Substring(32, 2));
                    // Bit 0 of the option byte enables limited credit and bit 1 enables free
                    // GetValue.
                    limitedCreditEnabled = (limitedCreditOptions & 0x01) != 0;
                    freeGetValueEnabled = (limitedCreditOptions & 0x02) != 0;
                    break;

                case DESfireFileType.Linear:
                case DESfireFileType.Cyclic:

                    // Record files use three 3-byte fields starting at characters 8, 14 and 20, so
                    // the string needs at least 26 characters; fileSize stays 0 here.
                    this.recordSize = (int)Util.Swap3(uint.Parse(fileSettings.Substring(8, 6), NumberStyles.HexNumber));
                    this.maxNumberRecords = (int)Util.Swap3(uint.Parse(fileSettings.Substring(14, 6), NumberStyles.HexNumber));
                    this.currentNumberRecords = (int)Util.Swap3(uint.Parse(fileSettings.Substring(20, 6), NumberStyles.HexNumber));
                    break;

                // Standard, backup and any unknown type read only a 3-byte file size.
                default:
                // This layout needs at least 14 characters, and all value and record fields stay
                // 0.
                fileSize = Util.Swap3(uint.Parse(fileSettings.Substring(8, 6), NumberStyles.HexNumber));
                    break;
            }
        }

        public uint FileSize
        {
            get { return fileSize; }
        }

        public DESfireAccessRights AccessRights
        {
            get { return accessRights; }
        }

        public DESfireFileType FileType
        {
            get { return fileType; }
        }

        public DESfireCommunicationSettings CommunicationSettings
        {
            get { return commSettings; }
        }

        public int LowerLimit
        {
            get { return lowerLimit; }
        }

        public int UpperLimit {
            get { return upperLimit; }
        }

        public int Value 
        {
            get { return value; }
        }

        public bool LimitedCreditEnabled
        {
            get { return limitedCreditEnabled; }
        }

        public bool FreeGetValueEnabled
        {
            get { return freeGetValueEnabled; }
        }

        public int RecordSize
        {
            get { return recordSize; }
        }

        public int MaxNumberRecords
        {
            get { return maxNumberRecords; }
        }

        public int CurrentNumberRecords
        {
            get { return currentNumberRecords; }
        }

        /*  <!- Supplementary Functions for displaying object containts-> */

        public override string ToString()
        {
            // Always shows fileSize, which stays 0 for value and record files.
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format(Resources.STR_FILE_TYPE, fileType));
            builder.AppendLine(String.Format(Resources.STR_FILE_SIZE, fileSize));
            builder.AppendLine(String.Format(Resources.STR_COMM_SETTING,  CommunicationSettings));
            // Access rights print through their own ToString as one more line.
            builder.AppendLine(accessRights.ToString());
            return builder.ToString();
        }


    }

}
