/*
 * A BaseMedia subclass that declares ISioCompatibleMedia and follows the PicoPass and ISO15693
 * pattern. It has forwarding constructors, a constant from ToString, and a Type property that
 * returns that string.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class VerayoMxHWMediaCard : BaseMedia, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public VerayoMxHWMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public VerayoMxHWMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.VERAYO_MX_HW_MEDIA_CARD;
        }
    }
}
