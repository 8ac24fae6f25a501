/*
 * Has the same structure as MifarePlusSMediaCard on the same ISO14443AL4MediaCard parent. The two
 * classes differ only in which constant ToString and Type return.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class MifarePlusXMediaCard : ISO14443AL4MediaCard, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public MifarePlusXMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public MifarePlusXMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.MIFARE_PLUS_X_MEDIA_CARD;
        }
    }
}
