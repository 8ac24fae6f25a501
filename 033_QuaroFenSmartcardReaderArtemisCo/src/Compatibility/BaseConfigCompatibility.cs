/*
 * Holds the description, source OID and minimum release that each compatibility handler sets in
 * its constructor, and exposes them read-only so that subclasses can test CompatibleOid and
 * CompatibleRelease in Matches.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    public abstract class BaseConfigCompatibility
    {
        protected String description;
        protected String compatibleOid;
        protected Release compatibleRelease;

        public string Description
        {
            get { return this.description; }
        }

        public string CompatibleOid
        {
            get { return this.compatibleOid; }
        }

        public Release CompatibleRelease
        {
            get { return this.compatibleRelease; }
        }

        /// <summary>
        /// Two handlers count as equal when their descriptions match, whatever their OIDs or
        /// releases.
        /// </summary>
        public bool Equals(IConfigCompatibility other)
        {
            return this.Description == other.Description;
        }
    }
}
