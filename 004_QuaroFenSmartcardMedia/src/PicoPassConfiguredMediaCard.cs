/*
 * A direct BaseMedia subclass that declares ISioCompatibleMedia, like the other PicoPass classes
 * except the legacy one. ToString returns a constant, and Type returns whatever ToString yields.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class PicoPassConfiguredMediaCard : BaseMedia, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public PicoPassConfiguredMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public PicoPassConfiguredMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.PICOPASS_CM_MEDIA_CARD;
        }
    }
}
