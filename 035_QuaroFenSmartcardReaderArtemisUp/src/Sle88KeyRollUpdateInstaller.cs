using System;
using System.Reflection;
using log4net;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
	/// <summary>
	/// Installs the key-rolling applet and sends it the current and new master keys, their
	/// diversifiers and the ICE numbers.
	/// </summary>
	public class Sle88KeyRollUpdateInstaller : BaseInstaller
	{
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public void Install(IUpdaterCryptoProvider cp, QuaroFen.ITransmit reader, SLE88KeyRollerUpdaterSettings settings)
        {
            log.Info("Installing KeyRoller Updater ...");
            log.DebugFormat(settings.ToString());
            
            // Must be set before the GetOidValue calls below.
            cp.KeyOid = settings.JCOPTransportKeyOID;
            
            // | 0x00 | 0x00 | 
            var installParam = new InstallParams(0,0x05);
            // we can have same card/CM for both old (default) and new; so no harm in marking "checkpoint" as both
            installParam.Append("0101");

            // after selecting the applet, the card will send us information that we require to have it verified
            Init(reader, settings.Applet);

            // send install params and applet aid to install
            Setup(AIDs.KeyrollerUpdater, installParam);
            
            // select master transport keys (used to protect messages send to the card)
            byte masterKeyInfo ;
            // Same rule as the configuration installer: 0 only if both OIDs carry this prefix. It
            // is chosen from the base OIDs in either prep mode.
            if (settings.MasterAuthKeyOID.StartsWith("2B0601040181E43801010201") && settings.MasterPrivKeyOID.StartsWith("2B0601040181E43801010201"))
            {
                masterKeyInfo = 0;
            }
            else
            {
                masterKeyInfo = 1;
            }

            string authKey = String.Empty;
            string privKey = String.Empty;
            string newAuthKey = String.Empty;
            string newPrivKey = String.Empty;

            // INTO_CARD rolls from the base key OIDs to the ones suffixed with NewICENumber; any
            // other mode rolls the other way. Current keys use tags 6 and 7, new keys 20 and 21.
            if ( settings.PrepMode == PrepMode.INTO_CARD)
            {
                authKey = settings.MasterAuthKeyOID;
                privKey = settings.MasterPrivKeyOID;
                newAuthKey = settings.MasterAuthKeyOID + settings.NewICENumber;
                newPrivKey = settings.MasterPrivKeyOID + settings.NewICENumber;
            }
            else
            {
                authKey = settings.MasterAuthKeyOID + settings.NewICENumber;
                privKey = settings.MasterPrivKeyOID + settings.NewICENumber;
                newAuthKey = settings.MasterAuthKeyOID;
                newPrivKey = settings.MasterPrivKeyOID;                
            }


            // now we send the config data that we need to update the card with to the applet
            
            var kv = cp.GetOidValue(authKey);
            Send(kv.UnencryptedLen.ToString("X2") + kv.Value, 6, masterKeyInfo);
            
            kv = cp.GetOidValue(privKey);
            Send(kv.UnencryptedLen.ToString("X2") + kv.Value, 7, masterKeyInfo);

            kv = cp.GetOidValue(newAuthKey);
            Send(kv.UnencryptedLen.ToString("X2") + kv.Value, 20, 0);

            kv = cp.GetOidValue(newPrivKey);
            Send(kv.UnencryptedLen.ToString("X2") + kv.Value, 21, 0);
            
            // send null diversifier for old & new keys
            Send(DIVERSIFIER_NONE, 9, 0);
            Send(DIVERSIFIER_NONE, 17, 0);

            // looks like we don't require old key on card but SDI sends it; ignore it
            if (settings.PrepMode == PrepMode.INTO_CARD )
            {
                // Tags 18 and 19 swap with the prep mode: the fixed placeholder goes to one and
                // NewICENumber to the other.
                Send("00000000000000", 18, 0);
                Send(settings.NewICENumber, 19, 0);
            }
            else
            {
                Send("00000000000000", 19, 0);
                Send(settings.NewICENumber, 18, 0);
            }
        }
	}
}
