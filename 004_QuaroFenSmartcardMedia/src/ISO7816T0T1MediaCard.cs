/*
 * Base media type for ISO 7816 T=0/T=1 cards, adding nothing to BaseMedia.
 */
using QuaroFen.Smartcard.Discovery;

namespace QuaroFen.Smartcard.Media
{
    public class ISO7816T0T1MediaCard : BaseMedia
    {

        public ISO7816T0T1MediaCard(PICCInfo picc) : base(picc)
        {
        }
    }
}
