/*
 * A card class under ISO14443AL3MediaCard that declares ISioCompatibleMedia. ToString returns one
 * constant and Type returns ToString, so a subclass that overrode ToString would change Type along
 * with it.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class MifareClassic1KMediaCard : ISO14443AL3MediaCard, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public MifareClassic1KMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public MifareClassic1KMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.MIFARE_CLASSIC_1K_MEDIA_CARD;
        }
    }
}
