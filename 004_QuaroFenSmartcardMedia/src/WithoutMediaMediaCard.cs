/*
 * A direct BaseMedia subclass whose ToString returns the NOT_MEDIA_CARD constant. Its constructors
 * forward, so the null checks and field copies in BaseMedia still apply.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class WithoutMediaMediaCard : BaseMedia
    {
        public WithoutMediaMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public WithoutMediaMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.NOT_MEDIA_CARD;
        }
    }
}
