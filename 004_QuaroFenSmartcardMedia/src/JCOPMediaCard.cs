/*
 * The deepest class on the A side of the ISO14443 chain, below ISO14443AL4MediaCard. It keeps
 * every inherited member and changes only the constant that ToString returns.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class JCOPMediaCard : ISO14443AL4MediaCard
    {
        public JCOPMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public JCOPMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.JCOP_MEDIA_CARD;
        }
    }
}
