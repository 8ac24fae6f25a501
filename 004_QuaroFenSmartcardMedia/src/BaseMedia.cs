/*
 * Holds the identification data read from a contactless card (ATQA, ATS, PC/SC ATR, protocol, SAK,
 * serial number) and the front end it was found on. Every media class below extends it. The data
 * comes in from a PICCInfo at construction and can go back out as a fresh PICCInfo. Equality
 * depends on the serial number alone.
 */
using System;
using System.Text;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class BaseMedia : IEquatable<IMedia>, IMedia
    {
        protected string _atqa;
        protected string _ats;
        protected string _pcscAtr;
        protected RF_Protocol _protocol;
        protected byte _sak;
        protected string _serialNumber;
        protected FrontEnd _frontEnd;

        /// <summary>
        /// Leaves every field at its default: null strings, SAK 0, the default protocol and no
        /// front end.
        /// </summary>
        public BaseMedia()
        {
        }

        public BaseMedia(PICCInfo picc)
        {
            // The check comes before the copies below because each copy reads from picc.
            Guard.Against<ArgumentNullException>(picc == null, ErrorConstant.ARGUMENT_NULL_MEDIA_NOT_USED);

            _atqa = picc.ATQA;
            _ats = picc.ATS;
            _pcscAtr = picc.PcscAtr;
            _protocol = picc.Protocol;
            _sak = picc.SAK;
            _serialNumber = picc.SerialNumber;
        }

        public BaseMedia(PICCInfo picc, FrontEnd frontEnd)
            : this(picc)
        {
            // This runs only after the chained constructor has copied picc, so a null picc is
            // reported before a null front end.
            Guard.Against<ArgumentNullException>(frontEnd == null, ErrorConstant.ARGUMENT_NULL_FRONTEND);

            _frontEnd = frontEnd;
        }

        public FrontEnd FrontEnd
        {
            get { return _frontEnd; }
        }

        public string ATQA
        {
            get { return _atqa; }
            set { _atqa = value; }
        }

        public string ATS
        {
            get { return _ats; }
            set { _ats = value; }
        }

        public string PcscAtr
        {
            get { return _pcscAtr; }
            set { _pcscAtr = value; }
        }

        public RF_Protocol Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        public byte SAK
        {
            get { return _sak; }
            set { _sak = value; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        public PICCInfo PICCInfo
        {
            get
            {
                // A new object is built from the current fields on every call, so editing it never
                // changes this media, and FrontEnd is not carried over.
                var info = new PICCInfo();
                info.ATQA = _atqa;
                info.ATS = _ats;
                info.PcscAtr = _pcscAtr;
                info.Protocol = _protocol;
                info.SAK = _sak;
                info.SerialNumber = _serialNumber;
                return info;
            }
        }

        #region Equatable members

        /// <summary>
        /// Defines if two media describe the same card
        /// </summary>
        /// <param name="other">other</param>
        /// <returns>Returns true if both have the same serial number</returns>
        public virtual bool Equals(IMedia other)
        {
            // Both serial numbers must be non-null. Surrounding whitespace is ignored but case is
            // not, so "04A1 " equals "04A1" but not "04a1". Card type plays no part in the
            // comparison.
            return (SerialNumber.Trim() == other.SerialNumber.Trim());
        }

        #endregion

        #region Object members

        public override string ToString()
        {
            // Appends protocol, serial, ATQA, SAK and ATR in that order, each through its own
            // format constant.
            StringBuilder message = new StringBuilder();
            message.AppendFormat(ErrorConstant.MIFARE_CLASSIC_1K_MEDIA_CARD_USED_PROTOCOL, Protocol);
            message.AppendFormat(ErrorConstant.MIFARE_CLASSIC_1K_MEDIA_CARD_USED_UID, SerialNumber);
            message.AppendFormat(ErrorConstant.MIFARE_CLASSIC_1K_MEDIA_CARD_USED_ATQA, ATQA);
            message.AppendFormat(ErrorConstant.MIFARE_CLASSIC_1K_MEDIA_CARD_USED_SAK, SAK);
            message.AppendFormat(ErrorConstant.MIFARE_CLASSIC_1K_MEDIA_CARD_USED_PCSC_ATR, PcscAtr);
            return message.ToString();
        }

        #endregion
    }
}
