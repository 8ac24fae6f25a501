/*
 * Maps a setting's OID to extra configuration items it depends on. Either the 5N or the TDES
 * counter OID yields one AES128 counter item set to the default counter value. Any other OID
 * yields an empty list, never null.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using System.Collections.Generic;

    public static class DependencyHandler
    {
        public static IEnumerable<ConfigurationItem> CheckDependencies(string oid)
        {
            List<ConfigurationItem> result = new List<ConfigurationItem>();
            switch (oid)
            {
                case Constants.SETTINGS_5N_COUNTER_OID:
                case Constants.SETTINGS_TDES_COUNTER_OID:
                {
                    result.Add(new ConfigurationItem(Constants.SETTINGS_AES128_COUNTER_OID, Constants.SETTINGS_COUNTER_DEFAULT_VALUE));
                    break;
                }
                default: { break; }
            }
            return result;
        }
    }
}
