/*
 * Serializable holder pairing an OID and a target OID with a string value and an entry type.
 */
using System;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    [Serializable]
    public class ConfigurationEntry
    {
        public string Oid { get; set; }

        public string TargetOid { get; set; }

        public string Value { get; set; }

        public ConfigurationEntryType Type { get; set; }

    }
}
