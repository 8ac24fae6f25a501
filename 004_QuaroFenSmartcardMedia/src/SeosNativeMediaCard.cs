/*
 * Extends ISO14443L4MediaCard and is the parent of the 8K and 16K classes. ToString here returns a
 * constant that those two subclasses override.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class SeosNativeMediaCard : ISO14443L4MediaCard
    {
        public SeosNativeMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public SeosNativeMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.SEOS_NATIVE_MEDIA_CARD;
        }
    }
}
