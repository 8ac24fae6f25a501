/*
 * This ISO14443AL3MediaCard subclass adds nothing beyond its own ToString constant and a Type
 * property that returns ToString. Like the other DESFire classes, it inherits serial-number
 * equality, so random identifiers compare as given.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class DESFire10RandomIdMediaCard : ISO14443AL3MediaCard, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public DESFire10RandomIdMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public DESFire10RandomIdMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.DESFIRE10_RANDOM_ID_MEDIA_CARD;
        }
    }
}
