/*
 * The root of the ISO14443 chain, deriving straight from BaseMedia. Its only change is a ToString
 * that returns a constant, which hides the base class's formatted field list.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class ISO14443MediaCard : BaseMedia
    {
        public ISO14443MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public ISO14443MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.ISO14443_MEDIA_CARD;
        }
    }
}
