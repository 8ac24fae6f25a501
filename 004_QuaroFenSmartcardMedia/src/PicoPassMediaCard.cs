/*
 * A direct BaseMedia subclass that declares ISioCompatibleMedia. Both constructors only forward to
 * BaseMedia.
 */
using System;
using QuaroFen.Smartcard.Discovery;
using QuaroFen.Smartcard.Reader;

namespace QuaroFen.Smartcard.Media
{
    /// <summary>
    /// Represents a PicoPass card
    /// </summary>
    public class PicoPassMediaCard : BaseMedia, IEquatable<IMedia>, IMedia, ISioCompatibleMedia
    {
        public PicoPassMediaCard(PICCInfo picc)
            : base(picc)
        {
        }

        public PicoPassMediaCard(PICCInfo picc, FrontEnd frontEnd)
            : base(picc, frontEnd)
        {
        }

        /// <summary>
        /// Calls ToString through virtual dispatch, so Type and ToString always return the same
        /// constant.
        /// </summary>
        public string Type
        {
            get { return ToString(); }
        }

        public override string ToString()
        {
            return ErrorConstant.PICOPASS_MEDIA_CARD;
        }
    }
}
