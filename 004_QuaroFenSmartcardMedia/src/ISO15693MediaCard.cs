/*
 * A direct BaseMedia subclass that also declares ISioCompatibleMedia. ToString returns a fixed
 * constant and Type hands back that same ToString result, so the two values always agree.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class ISO15693MediaCard : BaseMedia, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public ISO15693MediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public ISO15693MediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.ISO15693_MEDIA_CARD;
        }
    }
}
