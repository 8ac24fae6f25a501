/*
 * Identical in shape to MifareClassic1KMediaCard and extends the same parent. Only the constant
 * returned by ToString, and therefore by Type, differs. Equality still compares serial numbers
 * only.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class MifareClassic4KMediaCard : ISO14443AL3MediaCard, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public MifareClassic4KMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public MifareClassic4KMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.MIFARE_CLASSIC_4K_MEDIA_CARD;
        }
    }
}
