/*
 * Gathers the values for a configuration card: a list of general configuration items, a list of
 * key configuration items, the two SNMP key items and a reader count. Each is a plain get/set
 * property with no checks, and the empty constructor leaves every list and item null. Callers fill
 * the properties first, then call LogConfiguration, which walks both lists and the SNMP items to
 * write a debug dump.
 */
using System.Collections.Generic;
using log4net;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;

namespace QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer
{
    public class ConfigCardParameters
    {
        /// <summary>
        /// Various configurations items.
        /// </summary>
        private List<ConfigurationItem> configurationItems;
        
        private static readonly ILog Log = LogManager.GetLogger(typeof(ConfigCardParameters));

        public ConfigCardParameters()
        {
        }

        /// <summary>
        /// The stored list is returned itself, not copied, so items a caller adds after assigning
        /// it show up in the next dump.
        /// </summary>
        public List<ConfigurationItem> ConfigurationItems
        {
            get { return this.configurationItems; }
            set { this.configurationItems = value; }
        }

        private List<KeyConfigurationItem> keyConfigurationItems;

        public List<KeyConfigurationItem> KeyConfigurationItems
        {
            get { return this.keyConfigurationItems; }
            set { this.keyConfigurationItems = value; }
        }
        
        private SNMPAuthenticationKeyConfigurationItem snmpAuthenticationKeyItem;
        
        public SNMPAuthenticationKeyConfigurationItem SNMPAuthenticationKeyItem
        {
            get { return this.snmpAuthenticationKeyItem; }
            set { this.snmpAuthenticationKeyItem = value; }
        }
        
        private SNMPPrivacyKeyConfigurationItem snmpPrivacyKeyItem;
        
        public SNMPPrivacyKeyConfigurationItem SNMPPrivacyKeyItem
        {
            get { return this.snmpPrivacyKeyItem; }
            set { this.snmpPrivacyKeyItem = value; }
        }

        private short numberOfReaders;

        public short NumberOfReaders
        {
            get { return this.numberOfReaders; }
            set { this.numberOfReaders = value; }
        }

        /// <summary>
        /// Logs the specified config card parameters.
        /// </summary>
        internal void LogConfiguration()
        {
            // The body runs only when debug logging is on; then both lists and both SNMP items
            // must be non-null, because they are enumerated or dereferenced directly. An empty
            // list still prints its heading, with no entries under it.
            if (Log.IsDebugEnabled) 
            {
                Log.Debug("========== Standard configuration objects values ==========");
                foreach (var item in ConfigurationItems)
                {
                    // Each line pairs the item's Oid with its Description, and the Description is
                    // the text printed after "value".
                    Log.DebugFormat("{0}, value: {1}", item.Oid, item.Description);
                }
                Log.Debug("========== Key configuration objects values ==========");
                foreach (var item in KeyConfigurationItems)
                {
                    Log.DebugFormat("{0}, value: {1}", item.Oid, item.Description);
                }
                Log.DebugFormat("SNMP Authentication Key (SNMPACRD) : {0}", SNMPAuthenticationKeyItem.Oid);
                Log.DebugFormat("SNMP Privacy Key (SNMPPCRD) : {0}", SNMPPrivacyKeyItem.Oid);
                Log.DebugFormat("NumberOfReaders : {0}", NumberOfReaders);
            }
        }
    }
}
