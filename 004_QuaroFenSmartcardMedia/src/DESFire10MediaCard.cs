/*
 * DESFire10MediaCard has the same shape as DESFire06MediaCard on the same parent and also declares
 * ISioCompatibleMedia. It differs only in the constant that ToString returns, which Type reports
 * through ToString.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class DESFire10MediaCard : ISO14443AL3MediaCard, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public DESFire10MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public DESFire10MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.DESFIRE10_MEDIA_CARD;
        }
    }
}
