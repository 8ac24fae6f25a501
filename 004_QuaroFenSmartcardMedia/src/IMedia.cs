using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;
using System;

namespace QuaroFen.Smartcard.Media
{
    /// <summary>
    /// Properties common to every detected card; equality is defined between any two media.
    /// </summary>
    public interface IMedia : IEquatable<IMedia>
    {
        /// <summary>
        /// Reader front end that detected this card.
        /// </summary>
        FrontEnd FrontEnd { get; }

        // Answer to request A (ISO14443A)
        string ATQA { get; set; }

        // Answer to select (ISO14443)
        string ATS { get; set; }

        // Answer to reset (ISO7816)
        string PcscAtr { get; set; }

        // Selected ISO protocol
        RF_Protocol Protocol { get; set; }

        // Select response
        byte SAK { get; set; }

        // UID
        string SerialNumber { get; set; }

        PICCInfo PICCInfo { get; }
    }
}
