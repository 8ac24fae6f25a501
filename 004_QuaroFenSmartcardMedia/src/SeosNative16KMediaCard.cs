/*
 * Specialises SeosNativeMediaCard with no new state or logic. The ToString override, which returns
 * its own constant, is the only member that differs from its parent.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class SeosNative16KMediaCard : SeosNativeMediaCard
    {
        public SeosNative16KMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public SeosNative16KMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.SEOS_NATIVE_16K_MEDIA_CARD;
        }
    }
}
