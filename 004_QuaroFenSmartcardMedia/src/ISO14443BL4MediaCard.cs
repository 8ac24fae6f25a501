/*
 * A leaf below ISO14443BL3MediaCard. It inherits the stored fields, the PICCInfo snapshot and
 * serial-number equality, and differs from its parent only in the constant ToString returns.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class ISO14443BL4MediaCard : ISO14443BL3MediaCard
    {
        public ISO14443BL4MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public ISO14443BL4MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.ISO14443B_L4_MEDIA_CARD;
        }
    }
}
