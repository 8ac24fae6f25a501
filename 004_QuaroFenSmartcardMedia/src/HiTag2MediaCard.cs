/*
 * Both constructors pass straight through to BaseMedia. ToString yields a single constant that
 * names the type rather than listing card fields.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class HiTag2MediaCard : BaseMedia
    {
        public HiTag2MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public HiTag2MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.HITAG_2_MEDIA_CARD;
        }
    }
}
