/*
 * A leaf of ISO14443L4MediaCard beside OpacityMediaCard and SeosNativeMediaCard. The only thing it
 * changes is ToString, which returns a fixed constant.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class PivMediaCard : ISO14443L4MediaCard
    {
        public PivMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public PivMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.PIV_MEDIA_CARD;
        }
    }
}
