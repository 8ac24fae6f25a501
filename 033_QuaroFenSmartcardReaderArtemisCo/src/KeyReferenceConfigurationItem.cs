/*
 * Key-reference configuration item type, adding nothing to its base.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    public class KeyReferenceConfigurationItem : ConfigurationItem
    {
        /// <summary>
        /// Forwards both values unchanged to the base.
        /// </summary>
        public KeyReferenceConfigurationItem(String oid, String value) : base(oid, value) { }
    }
}
