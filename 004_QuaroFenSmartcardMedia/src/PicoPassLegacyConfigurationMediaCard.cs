/*
 * Unlike its sibling PicoPass classes, this BaseMedia subclass declares no ISioCompatibleMedia and
 * has no Type property. It only overrides ToString to return a constant.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class PicoPassLegacyConfigurationMediaCard : BaseMedia
    {
        public PicoPassLegacyConfigurationMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public PicoPassLegacyConfigurationMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.PICOPASS_LEGACY_ID_MEDIA_CARD;
        }
    }
}
