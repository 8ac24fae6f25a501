/*
 * Extends ISO14443L4MediaCard with forwarding constructors and a ToString that returns a constant.
 * The stored card fields and serial-number equality are inherited unchanged.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class OpacityMediaCard : ISO14443L4MediaCard
    {
        public OpacityMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public OpacityMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.OPACITY_MEDIA_CARD;
        }
    }
}
