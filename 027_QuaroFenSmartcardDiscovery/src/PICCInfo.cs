using System;
using System.Linq;
using System.Text;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Discovery
{
    /// <summary>
    /// Contains general information about a found card
    /// </summary>
    public class PICCInfo : IEquatable<PICCInfo>
    {
        /// <summary>
        /// RF Protocol used by the tag type
        /// </summary>
        public RF_Protocol Protocol;

        /// <summary>
        /// Serial number of PICC (can be from eg. UID, PUPI, NFC ID or ATR)
        /// </summary>
        public string SerialNumber;

        /// <summary>
        /// Response from reader
        /// </summary>
        public string ATQA = null;

        /// <summary>
        /// Response from reader
        /// </summary>
        public string ATQB = null;

        /// <summary>
        /// Response from reader (used .NET Byte type to support user friendly bit functions on the SAK)
        /// </summary>
        public byte SAK = 0x00;

        /// <summary>
        /// Response from reader
        /// </summary>
        public string ATS = null;

        /// <summary>
        /// Response from reader
        /// </summary>
        public string PcscAtr = null;

        /// <summary>
        /// Indicates if the UID is random.
        /// Relevant for Legics and some ISO 14443 A, Type 2 cards
        /// </summary>
        public bool IsRandomId
        {
            get
            {
                // Only MIFARE serial numbers are checked: a four-byte UID whose first byte is 0x08
                // counts as random. Other protocols always give false.
                if (Protocol == RF_Protocol.MIFARE)
                {
                    byte[] uid = QuaroFen.UtilExtensions.HexToBytes(SerialNumber);
                    return ((uid.Length == 4) && (uid[0] == 0x08));
                }
                return false;
            }
        }

        /// <summary>
        /// Returns a string representation of PICC info
        /// </summary>
        /// <returns>the formatted string</returns>
        public override string ToString()
        {
            StringBuilder sb= new StringBuilder();
            sb.AppendFormat("CardProtocol: {0}\n", Protocol);
            sb.AppendFormat("SerialNumber: {0}\n", this.SerialNumber);
            sb.AppendFormat("ATQA: {0}\n", this.ATQA);
            sb.AppendFormat("ATQB: {0}\n", this.ATQB);
            sb.AppendFormat("BSAK: {0}\n", this.SAK.ToString("X2"));
            sb.AppendFormat("PcscAtr: {0}\n", this.PcscAtr);
            // ATS is not included in this output.
            return sb.ToString();
        }

        #region IEquatable<PICCInfo> Members

        /// <summary>
        /// PICCInfos are equal if they have the same serial number
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(PICCInfo other)
        {
            // Equality uses only the serial number; a null other throws, and GetHashCode is not
            // overridden to match.
            return this.SerialNumber == other.SerialNumber;
        }

        #endregion
    }
}
