/*
 * Extends BaseMedia without touching its fields or equality. The ToString override returns one
 * constant, so printing the object shows no card data.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class LFMediaCard : BaseMedia
    {
        public LFMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public LFMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.LF_MEDIA_CARD;
        }
    }
}
