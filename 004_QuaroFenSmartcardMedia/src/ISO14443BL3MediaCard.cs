/*
 * A sibling of ISO14443AL3MediaCard under ISO14443L3MediaCard and the parent of
 * ISO14443BL4MediaCard. Its constructors forward unchanged, and ToString returns a fixed constant
 * rather than card data.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class ISO14443BL3MediaCard : ISO14443L3MediaCard
    {
        public ISO14443BL3MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public ISO14443BL3MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.ISO14443B_L3_MEDIA_CARD;
        }
    }
}
