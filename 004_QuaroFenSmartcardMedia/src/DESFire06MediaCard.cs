/*
 * A DESFire06MediaCard is an ISO14443AL3MediaCard whose ToString returns its own constant instead
 * of the field dump, and its Type property echoes that constant. The stored fields and
 * serial-based equality come unchanged from BaseMedia.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class DESFire06MediaCard : ISO14443AL3MediaCard, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public DESFire06MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public DESFire06MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.DESFIRE06_MEDIA_CARD;
        }
    }
}
