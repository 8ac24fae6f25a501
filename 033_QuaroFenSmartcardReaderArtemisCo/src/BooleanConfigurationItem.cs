/*
 * Stores a boolean setting under the OID the caller passes, as the single character "1" when
 * enabled or "0" otherwise.
 */
using System;
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;


namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    public class BooleanConfigurationItem : ConfigurationItem
    {
        public BooleanConfigurationItem(string oid, Boolean enabled)
            : base(oid, enabled ? "1" : "0")
        { }
    }
}
