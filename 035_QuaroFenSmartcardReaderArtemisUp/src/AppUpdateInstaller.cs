/*
 * Installs an assembly-loading applet on a card through the BaseInstaller helpers Init, Setup and
 * Send. Install first calls Init with the reader and applet, and then InstallApp. InstallApp
 * builds install parameters from a random diversifier, the assembly count and four per-assembly
 * size tables, calls Setup for the DotNetAppUpdater AID, then sends each assembly's hive, name,
 * signature and domain name. It finishes by sending the diversifier and two master keys fetched
 * from the crypto provider. Each AssemblyInfo.Hive buffer holds a 4-byte length prefix, that many
 * hive bytes, and then signature bytes up to its end.
 */
using System;
using System.Reflection;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;
using QuaroFen.Smartcard.GlobalPlatform;
using log4net;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    /// <summary>
    ///     Class to Install the App Updater applet
    /// </summary>
    public class AppUpdateInstaller : BaseInstaller
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public AppUpdateInstaller()
        {
        }

        /// <summary>
        ///     Creates an installer that uses the given GlobalPlatform manager.
        /// </summary>
        /// <param name="gpManager">GlobalPlatform manager</param>
        public AppUpdateInstaller(GlobalPlatformManager gpManager)
            : this()
        {
            // The parameterless constructor runs first, then the given manager is stored in
            // GPManager.
            GPManager = gpManager;
        }

        /// <summary>
        /// Needs Init to have run first, which Install does; the commands below must keep this
        /// order, because the size tables sent in Setup describe the data that follows.
        /// </summary>
        private void InstallApp(IUpdaterCryptoProvider cp, SLE88AppUpdaterSettings settings, int counter)
        {
            log.Info("Installing App Updater ...");
            //Generate a random 8 byte diversifier
            var diver = new byte[8];
            // Fills the 8 bytes with cryptographically random values, so each install gets a fresh
            // diversifier.
            var rngCsp = new System.Security.Cryptography.RNGCryptoServiceProvider();
            rngCsp.GetBytes(diver);
            string sDiver = Util.ByteArrayToHexString(diver);

            var iData = new InstallParams(ApduParams.P1_UNUSED, Firmware.CARD_TYPE_SLE88_APP, counter,
                                          "00", settings.SAMFirmwareId
                );
            iData.AppendWithLength(sDiver);
            //Add the number of Assemblies and the assembly loading Information

            iData.Append(settings.Assemblies.Count.ToString("X2"));

            // These totals are only logged; the card receives the per-assembly tables built below.
            int totalHiveSize = 0;
            int totalNameSize = 0;
            int totalSigSize = 0;
            int totalDomainSize = 0;

            // Four tables are built in parallel, with one entry per assembly in list order: hive
            // and signature sizes take four hex digits (2 bytes) and name and domain sizes take
            // two hex digits (1 byte).
            string hivSize = "";
            string nameSize = "";
            string sigSize = "";
            string domainSize = "";
            foreach (AssemblyInfo ai in settings.Assemblies)
            {
                uint hivSizeInt = Util.GetUIn32(ai.Hive);
                totalHiveSize += (int) hivSizeInt;
                hivSize += hivSizeInt.ToString("X4");
                // The hex string has two characters per byte, so Length/2 is the byte count; for
                // example, "Foo.dll" gives 14 hex characters, which is 7 bytes, entry "07".
                nameSize += (Util.AsciiStringToHexString(ai.AssemblyName).Length/2).ToString("X2");
                totalNameSize += (Util.AsciiStringToHexString(ai.AssemblyName).Length/2);
                // Signature size is the buffer length minus the 4-byte prefix minus the hive
                // length; for example, a 300-byte buffer with hive length 200 gives 96, entry
                // "0060".
                sigSize += (ai.Hive.Length - (4 + hivSizeInt)).ToString("X4");
                totalSigSize += (int) (ai.Hive.Length - (4 + hivSizeInt));

                // An empty domain name is entered as size 1 but adds nothing to the total, because
                // a single "00" byte is sent for it later.
                if (String.IsNullOrEmpty(ai.AppDomainName))
                {
                    domainSize += "01";
                }
                else
                {
                    domainSize += (Util.AsciiStringToHexString(ai.AppDomainName).Length/2).ToString("X2");
                    totalDomainSize += (Util.AsciiStringToHexString(ai.AppDomainName).Length/2);
                }
            }
            log.InfoFormat("Total Size of all Assembly hives : {0:X4}", totalHiveSize);
            log.InfoFormat("Total Size used by Assembly Names : {0}", totalNameSize);
            log.InfoFormat("Total Size used by Assembly Signatures : {0}", totalSigSize);
            log.InfoFormat("Total Size used by AppDomain Names: {0}", totalDomainSize);
            log.InfoFormat("Total size occupied by assembly data {0} [sum of above 4 numbers]", totalHiveSize + totalNameSize + totalSigSize + totalDomainSize);
            
            // The tables follow the assembly count in the order hive, name, signature, domain.
            iData.Append(hivSize);
            iData.Append(nameSize);
            iData.Append(sigSize);
            iData.Append(domainSize);


            // Setup must come before any Send, since the Send commands go to the applet it
            // creates.
            Setup(AIDs.DotNetAppUpdater, iData);
                
            for (int i = 0; i < settings.Assemblies.Count; i++)
            {
                AssemblyInfo ai = settings.Assemblies[i];
                // The list position is the index sent with every command for this assembly, so it
                // matches the order of the size tables.
                var index = (byte) i;
                int totalHiveLength = (int) Util.GetUIn32(ai.Hive);
                log.InfoFormat("Loading Assembly {0} of size {1}", ai.AssemblyName, totalHiveLength);
                var hiveData = new byte[totalHiveLength];
                // Skips the 4-byte length prefix and copies only the hive bytes.
                Array.Copy(ai.Hive, 4, hiveData, 0, totalHiveLength);
                //Send Hive in chunks of 128 bytes
                const int MAX_CHUNK_SIZE = 128;

                // Each command carries a 4-hex-digit offset and up to 128 bytes; for example, a
                // 300-byte hive is sent at offsets 0000 (128 bytes), 0080 (128) and 0100 (44).
                for (int j = 0; j < totalHiveLength; )
                {
                    int length = totalHiveLength - j;
                    if (length > MAX_CHUNK_SIZE)
                        length = MAX_CHUNK_SIZE;
                    Send(j.ToString("X4") + Util.ByteArrayToHexString(hiveData, j, length),
                         Firmware.INS_ASSEMBLY_HIVE, index);
                    j += length;
                }
                //Send the Assembly Name
                Send(Util.AsciiStringToHexString(ai.AssemblyName), Firmware.INS_ASSEMBLY_NAME, index);
                

                //Send Signture blob
                int sigStart = 4 + totalHiveLength;
                // The signature is everything after the prefix and the hive, matching the size
                // computed earlier.
                string signature = Util.ByteArrayToHexString(ai.Hive, sigStart, ai.Hive.Length - sigStart);
                Send(signature, Firmware.INS_ASSEMBLY_SIGS, index);
                
                if (String.IsNullOrEmpty(ai.AppDomainName))
                {
                    Send("00", Firmware.INS_ASSEMBLY_DOMAIN, index);
                }
                else
                {
                    Send(Util.AsciiStringToHexString(ai.AppDomainName), Firmware.INS_ASSEMBLY_DOMAIN, index);
                }
            }

            // Once all assemblies are loaded, the diversifier command is sent with
            // DIVERSIFIER_NONE, and then the keys.
            Send(DIVERSIFIER_NONE, Firmware.INS_SET_DIVERSIFIER, 0x00);

            // KeyOid must be set before GetOidValue is called. Each key is sent as its unencrypted
            // length in two hex digits, followed by the value.
            cp.KeyOid = settings.JCOPTransportKeyOID;
            UpdaterKeyValue encrMasterAuthKey = cp.GetOidValue(settings.MasterAuthKeyOID);
            Send((encrMasterAuthKey.UnencryptedLen.ToString("X2") + encrMasterAuthKey.Value),
                 Firmware.INS_SET_MASTER_AUTH_KEY, 0x00);
            UpdaterKeyValue encrMasterPrivKey = cp.GetOidValue(settings.MasterPrivKeyOID);
            Send((encrMasterPrivKey.UnencryptedLen.ToString("X2") + encrMasterPrivKey.Value),
                 Firmware.INS_SET_MASTER_PRIV_KEY, 0x00);
            
        }

        /// <summary>
        /// cleanFirst is passed to Init, which runs before InstallApp sends anything.
        /// </summary>
        public void Install(IUpdaterCryptoProvider cp, QuaroFen.ITransmit reader, SLE88AppUpdaterSettings info, int counter, bool cleanFirst)
        {
            Init(reader, info.Applet, cleanFirst);
            InstallApp(cp, info, counter);
        }
        /// <summary>
        /// Defaults cleanFirst to true.
        /// </summary>
        public void Install(IUpdaterCryptoProvider cp, QuaroFen.ITransmit reader, SLE88AppUpdaterSettings info, int counter)
        {
            Install(cp, reader, info, counter, true);
        }

        /// <summary>
        /// Calls only Init with the reader; no applet is installed.
        /// </summary>
        public void CleanCard(QuaroFen.ITransmit reader)
        {
            Init(reader);
        }
    }
}
