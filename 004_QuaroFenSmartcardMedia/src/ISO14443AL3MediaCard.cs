/*
 * A middle layer of the ISO14443 chain, below ISO14443L3MediaCard. Several card classes extend it,
 * and their own ToString overrides take precedence over the constant returned here.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class ISO14443AL3MediaCard : ISO14443L3MediaCard
    {
        public ISO14443AL3MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public ISO14443AL3MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.ISO14443A_L3_MEDIA_CARD;
        }
    }
}
