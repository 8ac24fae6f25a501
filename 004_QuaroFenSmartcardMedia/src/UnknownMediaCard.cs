/*
 * A plain BaseMedia subclass that keeps whatever PICCInfo data it is given. It overrides only
 * ToString, returning a fixed constant rather than the formatted fields.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class UnknownMediaCard : BaseMedia
    {
        public UnknownMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public UnknownMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.UNKNOWN_MEDIA_CARD;
        }
    }
}
