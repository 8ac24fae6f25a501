/*
 * A PicoPass class on BaseMedia with ISioCompatibleMedia. It stores nothing extra, its Type
 * property and ToString both yield the same fixed constant, and equality compares trimmed serial
 * numbers.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    public class PicoPassSOOnlyConfiguredMediaCard : BaseMedia, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public PicoPassSOOnlyConfiguredMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public PicoPassSOOnlyConfiguredMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.PICOPASS_SO_ONLY_MEDIA_CARD;
        }
    }
}
