/*
 * Unlike the classic and DESFire classes beside it, this ISO14443AL3MediaCard subclass declares no
 * ISioCompatibleMedia and has no Type property. ToString returns a fixed constant.
 */
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class MifareUltralightMediaCard : ISO14443AL3MediaCard
    {
        public MifareUltralightMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public MifareUltralightMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public override string ToString()
        {
            return ErrorConstant.MIFARE_ULTRALIGHT_MEDIA_CARD;
        }
    }
}
