/*
 * Declares a provider that keeps a current key OID and resolves any OID to a string value paired
 * with a separate unencrypted length.
 */
using System;
using QuaroFen.Smartcard.PCSC;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public interface IUpdaterCryptoProvider
    {
        String KeyOid { get; set; }
        UpdaterKeyValue GetOidValue(String oid);
    }

    public struct UpdaterKeyValue
    {
        public String Value { get; set; }
        public Int32 UnencryptedLen { get; set; }
    }
}
