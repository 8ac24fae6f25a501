/*
 * A plain BaseMedia subclass whose constructors only forward, so BaseMedia still checks the
 * PICCInfo for null. ToString returns the MEDIA_NOT_USED constant.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class MediaNotUsedMediaCard : BaseMedia
    {
        public MediaNotUsedMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public MediaNotUsedMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.MEDIA_NOT_USED;
        }
    }
}
