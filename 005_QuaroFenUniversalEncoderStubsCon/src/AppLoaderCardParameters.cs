/*
 * Holds the settings for an application-loader card in plain get/set properties with no checks:
 * two SNMP key items, a list of assembly names, a reader count and a SAM firmware identifier. The
 * empty constructor leaves every reference null and the count zero until a caller assigns them,
 * and LogParameters reads some of them back for debug output.
 */
using System.Collections.Generic;
using log4net;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;

namespace QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer
{
    public class AppLoaderCardParameters
    {   
        private SNMPAuthenticationKeyConfigurationItem snmpAuthenticationKeyItem;

        public AppLoaderCardParameters()
        {
        }
        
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
        
        private List<string> assemblies;
        
        /// <summary>
        /// The getter returns the stored list itself, not a copy, so a caller's later changes to it
        /// are seen through this object.
        /// </summary>
        public List<string> Assemblies
        {
            get { return this.assemblies; }
            set { this.assemblies = value; }
        }
        
        /// <summary>
        /// Any 16-bit value is accepted, including zero or a negative number.
        /// </summary>
        private short numberOfReaders;
        
        public short NumberOfReaders
        {
            get { return this.numberOfReaders; }
            set { this.numberOfReaders = value; }
        }

        private string samFirmwareId;
        
        public string SAMFirmwareId
        {
            get { return this.samFirmwareId; }
            set { this.samFirmwareId = value; }
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(AppLoaderCardParameters));
        /// <summary>
        /// Logs the specified config card parameters.
        /// </summary>
        internal void LogParameters()
        {
            // Nothing runs unless debug logging is on; when it is, both SNMP items must already be
            // set, because their Oid is read with no null check. Assemblies and SAMFirmwareId are
            // not written.
            if (Log.IsDebugEnabled) 
            {
                Log.DebugFormat("SNMP Authentication Key (SNMPACRD) : {0}", SNMPAuthenticationKeyItem.Oid);
                Log.DebugFormat("SNMP Privacy Key (SNMPPCRD) : {0}", SNMPPrivacyKeyItem.Oid);
                Log.DebugFormat("NumberOfReaders : {0}", NumberOfReaders);
            }
        }
    }
}
