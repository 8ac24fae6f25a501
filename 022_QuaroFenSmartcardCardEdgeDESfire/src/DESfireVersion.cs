/*
 * Parses the hex string answer of the GetVersion command into named fields. The constructor
 * converts the string to bytes and copies them by fixed offset. StorageSize derives a byte count
 * from the hardware storage byte, and ToString prints a readable summary. The UID, batch number
 * and production date are filled only when the answer holds at least 28 bytes.
 */
namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    using System;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Answer of the GetVersion command: 7 bytes of hardware information, 7 bytes of software
    /// information, then UID (7), batch number (5), production week and year.
    /// </summary>
    public class DESfireVersion
    {
        /// <summary>
        /// The converted array must hold at least 14 bytes, or indexing it throws; bytes past index
        /// 27 are ignored.
        /// </summary>
        public DESfireVersion(string version)
        {
            byte[] data = Util.HexStringToByteArray(version);
            HardwareVendorId = data[0];
            HardwareType = data[1];
            HardwareSubType = data[2];
            HardwareMajorVersion = data[3];
            HardwareMinorVersion = data[4];
            HardwareStorageSize = data[5];
            HardwareProtocol = data[6];
            SoftwareVendorId = data[7];
            SoftwareType = data[8];
            SoftwareSubType = data[9];
            SoftwareMajorVersion = data[10];
            SoftwareMinorVersion = data[11];
            SoftwareStorageSize = data[12];
            SoftwareProtocol = data[13];
            // Bytes 14 to 27 are optional; with fewer than 28 bytes UID stays null, and ToString
            // then skips its last three lines.
            if (data.Length >= 28)
            {
                UID = Util.ByteArrayToHexString(data, 14, 7);
                BatchNumber = Util.ByteArrayToHexString(data, 21, 5);
                // Week and year are BCD: the byte is written as two hex digits and read back as a
                // decimal number, so 0x23 gives 23. A nibble above 9, such as 0x2A, makes
                // int.Parse throw a FormatException.
                ProductionWeek = int.Parse(data[26].ToString("X2"), NumberStyles.Integer);
                ProductionYear = int.Parse(data[27].ToString("X2"), NumberStyles.Integer);
            }
        }

        public byte HardwareVendorId { get; private set; }
        public byte HardwareType { get; private set; }
        public byte HardwareSubType { get; private set; }
        public byte HardwareMajorVersion { get; private set; }
        public byte HardwareMinorVersion { get; private set; }
        public byte HardwareStorageSize { get; private set; }
        public byte HardwareProtocol { get; private set; }
        public byte SoftwareVendorId { get; private set; }
        public byte SoftwareType { get; private set; }
        public byte SoftwareSubType { get; private set; }
        public byte SoftwareMajorVersion { get; private set; }
        public byte SoftwareMinorVersion { get; private set; }
        public byte SoftwareStorageSize { get; private set; }
        public byte SoftwareProtocol { get; private set; }
        public string UID { get; private set; }
        public string BatchNumber { get; private set; }
        public int ProductionWeek { get; private set; }
        public int ProductionYear { get; private set; }

        /// <summary>
        /// The storage size byte codes 2^(n/2) bytes; an odd n means between that and the next power.
        /// </summary>
        public int StorageSize
        {
            // The lowest bit is dropped: 0x18 gives 1 << 12 = 4096, and the odd 0x19 also gives
            // 4096, the lower bound of its range.
            get { return 1 << (HardwareStorageSize >> 1); }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(String.Format("Hardware version           : {0}.{1} (vendor {2:X2}, type {3:X2}.{4:X2})", HardwareMajorVersion, HardwareMinorVersion, HardwareVendorId, HardwareType, HardwareSubType));
            sb.AppendLine(String.Format("Software version           : {0}.{1} (vendor {2:X2}, type {3:X2}.{4:X2})", SoftwareMajorVersion, SoftwareMinorVersion, SoftwareVendorId, SoftwareType, SoftwareSubType));
            sb.AppendLine(String.Format("Storage size               : {0}", StorageSize));
            if (UID != null)
            {
                sb.AppendLine(String.Format("UID                        : {0}", UID));
                sb.AppendLine(String.Format("Batch number               : {0}", BatchNumber));
                // The year is printed as 20 followed by two digits, so a stored year of 5 shows as
                // 2005.
                sb.AppendLine(String.Format("Production                 : week {0} of 20{1:00}", ProductionWeek, ProductionYear));
            }
            return sb.ToString();
        }
    }
}
