/*
 * FelicaMediaCard extends BaseMedia directly and keeps its stored fields and serial-based
 * equality. It replaces the detailed ToString text with one fixed constant.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class FelicaMediaCard : BaseMedia
    {
        public FelicaMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public FelicaMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.FELICA_MEDIA_CARD;
        }
    }
}
