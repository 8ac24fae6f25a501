/*
 * Sits between ISO14443MediaCard and the A, B and L4 branches. ToString returns a constant here,
 * and each of those subclasses replaces it with its own.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class ISO14443L3MediaCard : ISO14443MediaCard
    {
        public ISO14443L3MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public ISO14443L3MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.ISO14443_L3_MEDIA_CARD;
        }
    }
}
