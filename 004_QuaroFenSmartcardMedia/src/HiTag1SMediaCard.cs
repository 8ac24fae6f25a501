/*
 * A BaseMedia subclass with no behaviour of its own beyond ToString, which returns a fixed
 * constant in place of the base class's field-by-field description.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class HiTag1SMediaCard : BaseMedia
    {
        public HiTag1SMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public HiTag1SMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.HITAG_1S_MEDIA_CARD;
        }
    }
}
