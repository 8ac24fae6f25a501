/*
 * Holds the DESFire EV1 reading settings and converts them to and from a hex string. The top level
 * has three flag bytes, Enable, EnableCSN and EnablePAC, followed by three 18-byte
 * DESFireEV1CustomDataConfiguration blocks, for 57 bytes in total. Each block's GetEncoded and
 * string constructor share one field layout, and the top-level class only places the blocks at
 * fixed offsets. Debug.Assert checks both lengths in debug builds. Every field must fit its width
 * for the asserts to hold and for a round trip to return the same values.
 */
using System;
using System.Text;
using System.Diagnostics;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class DESFireEV1Configuration
    {
        private bool enable;
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        private bool enableCSN;
        public bool EnableCSN
        {
            get { return enableCSN; }
            set { enableCSN = value; }
        }

        private bool enablePAC;
        public bool EnablePAC
        {
            get { return enablePAC; }
            set { enablePAC = value; }
        }

        private DESFireEV1CustomDataConfiguration custom1;
        public DESFireEV1CustomDataConfiguration Custom1
        {
            get { return custom1; }
            set { custom1 = value; }
        }

        private DESFireEV1CustomDataConfiguration custom2;
        public DESFireEV1CustomDataConfiguration Custom2
        {
            get { return custom2; }
            set { custom2 = value; }
        }

        private DESFireEV1CustomDataConfiguration custom3;
        public DESFireEV1CustomDataConfiguration Custom3
        {
            get { return custom3; }
            set { custom3 = value; }
        }

        /// <summary>
        /// Writes the three flags as 01 or 00 and then the three blocks, in the order the string
        /// constructor reads them.
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(this.Enable == true ? "01" : "00");
            builder.Append(this.EnableCSN == true ? "01" : "00");
            builder.Append(this.EnablePAC == true ? "01" : "00");
            builder.Append(this.Custom1.GetEncoded());
            builder.Append(this.Custom2.GetEncoded());
            builder.Append(this.Custom3.GetEncoded());
            // Half the hex length is the byte count: 3 + 3 × 18 = 57. Debug.Assert is active only
            // in debug builds, so release builds return any length unchecked.
            Debug.Assert(builder.ToString().Length / 2 == 57);

            return builder.ToString();
        }

        /// <summary>
        /// Creates the three blocks so GetEncoded can call them directly. Their AppID still has to
        /// be set before encoding.
        /// </summary>
        public DESFireEV1Configuration()
        {
            this.Custom1 = new DESFireEV1CustomDataConfiguration();
            this.Custom2 = new DESFireEV1CustomDataConfiguration();
            this.Custom3 = new DESFireEV1CustomDataConfiguration();
        }

        /// <summary>
        /// Any non-zero flag byte reads as true. The input must hold at least 57 bytes, or the
        /// slicing fails.
        /// </summary>
        public DESFireEV1Configuration(string encoded)
        {
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            this.Enable = encodedBuffer[0] == 0x00 ? false : true;
            this.EnableCSN = encodedBuffer[1] == 0x00 ? false : true;
            this.EnablePAC = encodedBuffer[2] == 0x00 ? false : true;

            // Enable = 1B, AID = 3B, File No = 1B, Offset/Length = 3B * 2 = 6B, Card/Reader Key No = 2B, AuthReq = 1B, File Type = 1B, Comm Settings = 1B, Enc Algo = 1B, Diversification = 1B
            // TOTAL = 18B
            this.Custom1 = new DESFireEV1CustomDataConfiguration(Util.ByteArrayToHexString(encodedBuffer, 0x03, 0x12));
            // Block offsets advance by 0x12 (18): 0x03, then 0x15 (21), then 0x27 (39), the last
            // ending at byte 57.
            this.Custom2 = new DESFireEV1CustomDataConfiguration(Util.ByteArrayToHexString(encodedBuffer, 0x15, 0x12));
            this.Custom3 = new DESFireEV1CustomDataConfiguration(Util.ByteArrayToHexString(encodedBuffer, 0x27, 0x12));
        }
    }

    /// <summary>
    /// One 18-byte record that extends the plain DESFire record with key numbers, an authentication
    /// flag, communication setting, encryption algorithm and diversification algorithm.
    /// </summary>
    public class DESFireEV1CustomDataConfiguration
    {
        private bool enable;
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        private string appID;
        public string AppID
        {
            get { return appID; }
            set { appID = value; }
        }

        private byte fileNumber;
        public byte FileNumber
        {
            get { return fileNumber; }
            set { fileNumber = value; }
        }

        private int offset;
        public int Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        private int length;
        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        private byte cardKeyNumber;
        public byte CardKeyNumber
        {
            get { return cardKeyNumber; }
            set { cardKeyNumber = value; }
        }

        private byte readerKeyNumber;
        public byte ReaderKeyNumber
        {
            get { return readerKeyNumber; }
            set { readerKeyNumber = value; }
        }

        private bool authenticationRequired;
        public bool AuthenticationRequired
        {
            get { return authenticationRequired; }
            set { authenticationRequired = value; }
        }

        private DESFireFileType fileType;
        public DESFireFileType FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }

        private DESFireCommSetting commSetting;
        public DESFireCommSetting CommSetting
        {
            get { return commSetting; }
            set { commSetting = value; }
        }

        private DESFireEncryptionAlgo encryptionAlgorithm;
        public DESFireEncryptionAlgo EncryptionAlgorithm
        {
            get { return encryptionAlgorithm; }
            set { encryptionAlgorithm = value; }
        }

        private DESFireDiversificationAlgo diversificationAlgorithm;
        public DESFireDiversificationAlgo DiversificationAlgorithm
        {
            get { return diversificationAlgorithm; }
            set { diversificationAlgorithm = value; }
        }

        /// <summary>
        /// Field order here fixes the byte positions the string constructor reads: enable at 0,
        /// AppID at 1 to 3, file number at 4, offset at 5 to 7, length at 8 to 10 and the
        /// single-byte fields at 11 to 17.
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(this.Enable == true ? "01" : "00");
            // AppID is appended as-is and must be exactly six hex digits. Any other length shifts
            // every later field and fails the 18-byte assert.
            builder.Append(this.AppID);
            builder.Append(this.FileNumber.ToString("X2"));
            // Three bytes each, so Offset and Length must stay within 0 to 0xFFFFFF. For example,
            // a length of 256 writes "000100".
            builder.Append(this.Offset.ToString("X6"));
            builder.Append(this.Length.ToString("X6"));
            builder.Append(this.CardKeyNumber.ToString("X2"));
            builder.Append(this.ReaderKeyNumber.ToString("X2"));
            builder.Append(this.AuthenticationRequired == true ? "01" : "00");
            // Each enum is narrowed to a single byte, giving the last four bytes of the record.
            builder.Append(((byte)this.FileType).ToString("X2"));
            builder.Append(((byte)this.CommSetting).ToString("X2"));
            builder.Append(((byte)this.EncryptionAlgorithm).ToString("X2"));
            builder.Append(((byte)this.DiversificationAlgorithm).ToString("X2"));
            // Checks that the record is 18 bytes (36 hex characters), which is the stride the
            // parent class uses for its offsets.
            Debug.Assert(builder.ToString().Length / 2 == 18);

            return builder.ToString();
        }

        public DESFireEV1CustomDataConfiguration()
        {
        }

        /// <summary>
        /// Reads the layout written by GetEncoded. The input must be at least 18 bytes.
        /// </summary>
        public DESFireEV1CustomDataConfiguration(string encoded)
        {
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            this.Enable = encodedBuffer[0] == 0x00 ? false : true;
            this.AppID = Util.ByteArrayToHexString(encodedBuffer, 1, 3);
            this.FileNumber = encodedBuffer[4];

            // The three offset bytes fill positions 1 to 3 of a zeroed four-byte buffer, keeping
            // position 0 at zero for Util.GetUInt32.
            byte[] buffer = new byte[4];
            Array.Copy(encodedBuffer, 5, buffer, 1, 3);
            this.Offset = (int)Util.GetUInt32(buffer, 0);

            // The clear resets the buffer before the length bytes replace the offset bytes,
            // leaving position 0 at zero again.
            Array.Clear(buffer, 0, buffer.Length);
            Array.Copy(encodedBuffer, 8, buffer, 1, 3);
            this.Length = (int)Util.GetUInt32(buffer, 0);

            // Bytes 11 to 17 are read one each. The enum casts accept any byte value, named or
            // not.
            this.CardKeyNumber = encodedBuffer[11];
            this.ReaderKeyNumber = encodedBuffer[12];
            this.AuthenticationRequired = encodedBuffer[13] == 0x00 ? false : true;
            this.FileType = (DESFireFileType)encodedBuffer[14];
            this.CommSetting = (DESFireCommSetting)encodedBuffer[15];
            this.EncryptionAlgorithm = (DESFireEncryptionAlgo)encodedBuffer[16];
            this.DiversificationAlgorithm = (DESFireDiversificationAlgo)encodedBuffer[17];
        }
    }
}
