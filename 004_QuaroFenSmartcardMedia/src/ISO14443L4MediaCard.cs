/*
 * The branch of ISO14443L3MediaCard that OpacityMediaCard, PivMediaCard and SeosNativeMediaCard
 * extend. Apart from forwarding its constructors, it only swaps ToString for another fixed
 * constant.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class ISO14443L4MediaCard : ISO14443L3MediaCard
    {
        public ISO14443L4MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public ISO14443L4MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.ISO14443_L4_MEDIA_CARD;
        }
    }
}
