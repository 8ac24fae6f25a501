/*
 * Sits under ISO14443AL4MediaCard rather than the L3 class used by the classic variants, and
 * declares ISioCompatibleMedia. Type simply forwards to the ToString override and its constant.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class MifarePlusSMediaCard : ISO14443AL4MediaCard, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public MifarePlusSMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public MifarePlusSMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.MIFARE_PLUS_S_MEDIA_CARD;
        }
    }
}
