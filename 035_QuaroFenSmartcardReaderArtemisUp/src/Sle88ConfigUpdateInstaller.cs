using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using log4net;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    /// <summary>
    /// Installs the configuration-update applet, then sends it the master keys, each record value,
    /// the size array and the OIDs, in that order.
    /// </summary>
    public class Sle88ConfigUpdateInstaller : BaseInstaller
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Throws UpdaterException before anything reaches the card if any OID, or any non-key
        /// value, has an odd number of hex digits.
        /// </summary>
        public void Install(IUpdaterCryptoProvider cp, QuaroFen.ITransmit reader, SLE88ConfigurationUpdaterSettings info)
        {
            log.Info("Installing SLE88Configuration Updater ...");
            log.DebugFormat(info.ToString());

            List<ConfigurationEntry> sle88Configuration = info.Records;

            // Set before any GetOidValue call, so the size pass and the sends below both use the
            // transport key named in the settings.
            cp.KeyOid = info.JCOPTransportKeyOID;
            
            int totalValLen = 0;
            int totalOidLen = 0;
            int totalItems = 0;
            
            // make sure the OIDs are in the right format
            foreach (var item in sle88Configuration)
            {
                // make sure that OID is of correct size
                if ((item.Oid.Length)%2 != 0)
                {
                    throw new UpdaterException(string.Format("Configuration item {0} is incorrectly formatted", item.Oid));
                }

                // Each OID is stored with a one-byte length prefix, so a 12-hex-digit OID adds 6 +
                // 1 = 7 bytes.
                totalOidLen = totalOidLen + (item.Oid.Length/2) + 1;
                
                if (item.Type == ConfigurationEntryType.KEY)
                {
                    // no value exists in DB for this, will be fetched using SNMP message
                    totalValLen = totalValLen + cp.GetOidValue(item.Oid).UnencryptedLen;
                }
                else
                {
                    // make sure the value is in the right format
                    if ((item.Value.Length%2) != 0)
                    {
                        throw new UpdaterException(string.Format("Configuration item {0} is incorrectly formatted", item.Value));
                    }
                    totalValLen = totalValLen + item.Value.Length/2;
                }
                totalItems++;
            }
            
            // The configuration id goes as the hex of its ASCII bytes, e.g. "AB" becomes "4142".
            var hexCfgId = QuaroFen.Util.ByteArrayToHexString(System.Text.Encoding.ASCII.GetBytes(info.ConfigurationId));
            log.DebugFormat("Total Size of Store in applet {0}",totalValLen.ToString("X4"));
            log.DebugFormat("Total Size of Store offset array in applet {0}",(2*(totalItems)).ToString("X4"));
            log.DebugFormat("Total Size of OID Store in applet {0}",totalOidLen.ToString("X4"));
            
            var installParam = new InstallParams(info.CardId,0x01);
            // install params goes as follows
            //			   CFG ID                   VAL LEN      OFFSET ARR LEN      OID LEN     CHECKPOINT
            // | 2C (1 len)   | <Config ID> | 2 bytes | 2 bytes | 2 bytes | 2 bytes | 01 01 (1 for ref/1 for FREE) |
            installParam.AppendWithLength(hexCfgId);
            // Each size field is four hex digits, so the totals must stay within 0xFFFF.
            installParam.Append(totalValLen.ToString("X4"));
            // The offset array has two bytes per record, e.g. 5 records give 000A.
            installParam.Append((2*(totalItems)).ToString("X4"));
            installParam.Append(totalOidLen.ToString("X4"));
            installParam.Append("0101");

            
            // after selecting the applet, the card will send us information that we require to have it verified
            Init(reader, info.Applet);

            // send install params and applet aid to install
            Setup(AIDs.ConfigurationUpdater, installParam);
            
            // select master transport keys (used to protect messages send to the card)
            byte masterKeyInfo;
            // Selector 0 only when both OIDs carry this prefix; any other pair selects 1.
            if (info.MasterAuthKeyOID.StartsWith("2B0601040181E43801010201") && info.MasterPrivKeyOID.StartsWith("2B0601040181E43801010201"))
            {
                masterKeyInfo = 0;
            }
            else
            {
                masterKeyInfo = 1;
            }
            

            
            // now we send the config data that we need to update the card with to the applet
            
            var masterAuthKeyValue = cp.GetOidValue(info.MasterAuthKeyOID);
            // Each key is sent as a one-byte unencrypted length followed by the protected value.
            Send(masterAuthKeyValue.UnencryptedLen.ToString("X2") + masterAuthKeyValue.Value, 6, masterKeyInfo);
            
            var masterPrivKeyValue = cp.GetOidValue(info.MasterPrivKeyOID);
            Send(masterPrivKeyValue.UnencryptedLen.ToString("X2") + masterPrivKeyValue.Value, 7, masterKeyInfo);
            
            // NULL Diversifier
            Send(DIVERSIFIER_NONE, 9, 0);

            // Config Value Size array 
            string cfgValSizeArr = String.Empty;
            
            // iterate over the list to figure out what we have 
            log.Info ("Sending the configuration data to the applet ..");
            // The value sends, the size array and the OID sends all walk the list in the same
            // order.
            foreach (var entry in sle88Configuration.Where(s => s != null))
            {
                if ( entry.Type == ConfigurationEntryType.KEY)
                {
                    var kv = cp.GetOidValue(entry.Oid);
                    Send(kv.UnencryptedLen.ToString("X2") + kv.Value, 8, 0);
                    // Each record adds a four-hex-digit size, e.g. a 16-byte key adds "0010".
                    cfgValSizeArr += kv.UnencryptedLen.ToString("X4");
                }
                else
                {
                    Send(entry.Value, 1, 0);
                    cfgValSizeArr += (entry.Value.Length/2).ToString("X4");
                }
            }
            
            
            log.Info("Sending the sizes of all records to the applet ..");
            // Sent once, after every value, as one concatenated string.
            Send(cfgValSizeArr, 2, 0);
            
            log.Info("Sending the OIDs to the applet ..");
            foreach (var entry in sle88Configuration.Where(s => s != null))
            {
                // Each OID goes with a one-byte length, e.g. a 10-byte OID becomes "0A" followed
                // by its hex.
                Send((entry.Oid.Length/2).ToString("X2") + entry.Oid, 3, 0);
            }
            
        }
    }
}
