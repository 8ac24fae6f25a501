/*
 * The counterpart of SeosNative16KMediaCard on the same parent, SeosNativeMediaCard. It forwards
 * both constructors and overrides only ToString, to return a different constant.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class SeosNative8KMediaCard : SeosNativeMediaCard
    {
        public SeosNative8KMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public SeosNative8KMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.SEOS_NATIVE_8K_MEDIA_CARD;
        }
    }
}
