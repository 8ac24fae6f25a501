/*
 * Extends ISO14443AL3MediaCard one level deeper and is the parent of JCOPMediaCard and both
 * MifarePlus classes. It adds nothing except a ToString that returns its own constant.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class ISO14443AL4MediaCard : ISO14443AL3MediaCard
    {
        public ISO14443AL4MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public ISO14443AL4MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.ISO14443A_L4_MEDIA_CARD;
        }
    }
}
