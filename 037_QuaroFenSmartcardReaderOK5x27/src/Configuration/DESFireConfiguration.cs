/*
 * Holds the DESFire reading settings and converts them to and from a hex string, one pair of hex
 * digits per byte. DESFireConfiguration contains two on/off flags and three
 * DESFireCustomDataConfiguration blocks, and it delegates each block's encoding and decoding to
 * that class. Both sides use the same fixed layout: two flag bytes, then three 12-byte blocks, for
 * 38 bytes in total. If GetEncoded and the string constructor are to round-trip, every field must
 * stay within the width the layout gives it.
 */
using System;
using System.Text;

namespace QuaroFen.Smartcard.Reader.OK5x27.Configuration
{
    public class DESFireConfiguration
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

        private DESFireCustomDataConfiguration custom1;
        public DESFireCustomDataConfiguration Custom1
        {
            get { return custom1; }
            set { custom1 = value; }
        }

        private DESFireCustomDataConfiguration custom2;
        public DESFireCustomDataConfiguration Custom2
        {
            get { return custom2; }
            set { custom2 = value; }
        }

        private DESFireCustomDataConfiguration custom3;
        public DESFireCustomDataConfiguration Custom3
        {
            get { return custom3; }
            set { custom3 = value; }
        }

        /// <summary>
        /// Appends Enable, EnableCSN and the three blocks in the order the string constructor reads
        /// them. The result is 76 hex characters when each block yields 24.
        /// </summary>
        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(this.Enable == true ? "01" : "00");
            builder.Append(this.EnableCSN == true ? "01" : "00");
            builder.Append(this.Custom1.GetEncoded());
            builder.Append(this.Custom2.GetEncoded());
            builder.Append(this.Custom3.GetEncoded());

            return builder.ToString();
        }

        /// <summary>
        /// Creates all three blocks so that GetEncoded can call into them directly. Their AppID is
        /// left unset, so it must be assigned before encoding.
        /// </summary>
        public DESFireConfiguration()
        {
            this.Custom1 = new DESFireCustomDataConfiguration();
            this.Custom2 = new DESFireCustomDataConfiguration();
            this.Custom3 = new DESFireCustomDataConfiguration();
        }

        /// <summary>
        /// Expects at least 38 bytes of hex. A shorter buffer makes the direct indexing, or the
        /// block slicing, fail.
        /// </summary>
        public DESFireConfiguration(string encoded)
        {
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            // Any non-zero byte reads as true. GetEncoded writes 01 back, so a stored 02 comes
            // back as 01.
            this.Enable = encodedBuffer[0] == 0x00 ? false : true;
            this.EnableCSN = encodedBuffer[1] == 0x00 ? false : true;

            // Each block is 0x0C (12) bytes. Offsets follow 0x02, 0x02+0x0C=0x0E and
            // 0x0E+0x0C=0x1A, the last ending at byte 38.
            this.Custom1 = new DESFireCustomDataConfiguration(Util.ByteArrayToHexString(encodedBuffer, 0x02, 0x0C));
            this.Custom2 = new DESFireCustomDataConfiguration(Util.ByteArrayToHexString(encodedBuffer, 0x0E, 0x0C));
            this.Custom3 = new DESFireCustomDataConfiguration(Util.ByteArrayToHexString(encodedBuffer, 0x1A, 0x0C));
        }
    }

    /// <summary>
    /// One 12-byte record: enable flag (1 byte), AppID (3), file number (1), offset (3), length (3)
    /// and file type (1).
    /// </summary>
    public class DESFireCustomDataConfiguration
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

        private DESFireFileType fileType;
        public DESFireFileType FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }

        internal string GetEncoded()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(this.Enable == true ? "01" : "00");
            // AppID is appended unchanged, so it must be exactly six hex digits for the later
            // fields to land at bytes 4 to 11.
            builder.Append(this.AppID);
            builder.Append(this.FileNumber.ToString("X2"));
            // X6 gives three bytes, so Offset and Length must lie between 0 and 0xFFFFFF. For
            // example, an offset of 32 writes "000020".
            builder.Append(this.Offset.ToString("X6"));
            builder.Append(this.Length.ToString("X6"));
            // The enum is narrowed to one byte and written as two hex digits, the last byte of the
            // record.
            builder.Append(((byte)(this.FileType)).ToString("X2"));

            return builder.ToString();
        }

        public DESFireCustomDataConfiguration()
        {
        }

        /// <summary>
        /// Reads the 12-byte layout written by GetEncoded. AppID stays as six hex digits rather
        /// than a number.
        /// </summary>
        public DESFireCustomDataConfiguration(string encoded)
        {
            byte[] encodedBuffer = Util.HexStringToByteArray(encoded);

            this.Enable = encodedBuffer[0] == 0x00 ? false : true;
            this.AppID = Util.ByteArrayToHexString(encodedBuffer, 1, 3);
            this.FileNumber = encodedBuffer[4];

            // The three offset bytes go into positions 1 to 3 of a zeroed four-byte buffer,
            // leaving position 0 at zero so Util.GetUInt32 can read a full four bytes.
            byte[] buffer = new byte[4];
            Array.Copy(encodedBuffer, 5, buffer, 1, 3);
            this.Offset = (int)Util.GetUInt32(buffer, 0);

            // Clearing the buffer keeps position 0 at zero and drops the offset bytes before the
            // length bytes are copied in.
            Array.Clear(buffer, 0, buffer.Length);
            Array.Copy(encodedBuffer, 8, buffer, 1, 3);
            this.Length = (int)Util.GetUInt32(buffer, 0);

            // The cast accepts any byte, including values with no named DESFireFileType member.
            this.FileType = (DESFireFileType)encodedBuffer[11];
        }
    }
}
