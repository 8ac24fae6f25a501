/*
 * Base class for installers that prepare a card through a GlobalPlatformManager. Init selects the
 * OPEN security domain, analyzes the configuration, authenticates without security, optionally
 * deletes the known updater package and instances, and can then load an applet. Setup installs one
 * updater instance, purges it and feeds it the install parameters. Send splits long hex records
 * into 255-byte PUT DATA commands. Every step uses the shared gp field, so Init or the GPManager
 * setter must run before anything else.
 */
using System;
using System.Collections.Generic;
using QuaroFen.Smartcard;
using log4net;
using QuaroFen.Smartcard.GlobalPlatform;
using System.Reflection;
using QuaroFen.Smartcard.PCSC;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public abstract class BaseInstaller
    {
        /// <summary>
        /// 16 hex digits, i.e. 8 bytes.
        /// </summary>
        public const String DIVERSIFIER_NONE = "0000000000000000";
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        protected GlobalPlatformManager gp;
        /// <summary>
        /// Set by the GPManager setter so that Init keeps the injected manager instead of creating
        /// a new one.
        /// </summary>
        protected Boolean gpOverridden = false;

        #region static fields
        //Define here all updaters related applets. All are listed in the Updater package as known instances.
        protected static List<AID> KnownUpdaterInstances;
        //more packages might be added in the future. All are listed in KnownUpdaterPackages
        protected static List<AID> KnownUpdaterPackages;

        /// <summary>
        /// Fills both lists once per process. DeleteUpdaterPackageAndInstances passes them to
        /// gp.Delete.
        /// </summary>
        static BaseInstaller()
        {
            KnownUpdaterInstances = new List<AID>();
            KnownUpdaterPackages = new List<AID>();

            KnownUpdaterInstances.Add(AIDs.CoreLpc1114Updater);
            KnownUpdaterInstances.Add(AIDs.ConfigurationUpdater);
            KnownUpdaterInstances.Add(AIDs.FirmwareUpdater);
            KnownUpdaterInstances.Add(AIDs.FirmwareUpdater_R8Plus);
            KnownUpdaterInstances.Add(AIDs.SdrFirmwareUpdater);
            KnownUpdaterInstances.Add(AIDs.KeypadFirmwareUpdater);
            KnownUpdaterInstances.Add(AIDs.KeyrollerUpdater);
            KnownUpdaterInstances.Add(AIDs.SideCarUpdater);
            KnownUpdaterInstances.Add(AIDs.CoreLpc1227Updater);
            KnownUpdaterInstances.Add(AIDs.CoreLpc1227OemUpdater);
            KnownUpdaterInstances.Add(AIDs.Older_Deprecated_DotNetAppUpdater);
            KnownUpdaterInstances.Add(AIDs.DotNetAppUpdater);
            KnownUpdaterInstances.Add(AIDs.BtSmartUpdater);
            KnownUpdaterInstances.Add(AIDs.SmartModuleUpdater);

            KnownUpdaterPackages.Add(AIDs.UpdaterPackage);
        }

        public static void DeleteUpdaterPackageAndInstances(GlobalPlatformManager gp)
        {
            gp.Delete(KnownUpdaterInstances, KnownUpdaterPackages);
        }

        #endregion static fields
        /// <summary>
        /// Assign before calling Init to use a preconfigured manager. After that, Init skips
        /// building its own.
        /// </summary>
        protected GlobalPlatformManager GPManager
        {
            get { return gp; }
            set
            {
                gp = value;
                gpOverridden = true;
            }
        }

        /// <summary>
        /// The order matters: the OPEN domain must be selected before AnalyzeConfiguration and
        /// Authenticate. CleanCard then runs on the authenticated session. A failed select is
        /// rethrown with a message about JCOP initialization, and any other GPException is rethrown
        /// as is.
        /// </summary>
        protected void Init(ITransmit reader, Boolean clean)
        {
            Guard.NullArgument(reader, "reader");

            if (!gpOverridden)
            {
                gp = new GlobalPlatformManager(reader, new SecurityDomain());
            }

            try
            {
                gp.SelectByAid(SecurityDomain.DEFAULT_OPEN_AID);
            }
            catch (GPException e)
            {
                if (e.Status == GPStatus.SelectFailed)
                {
                    throw new GPException(e.Status, "OPEN not present - check the JCOP card initialization !");
                }
                else
                {
                    throw e;
                }
            }
            gp.AnalyzeConfiguration();
            gp.Authenticate(SecurityLevel.NoSecurity);
            if (clean) CleanCard();
        }

        protected void Init(ITransmit reader)
        {
            Init(reader, true);
        }

        /// <summary>
        /// Loads the applet after the optional clean, so an updater package already on the card is
        /// removed first when clean is true.
        /// </summary>
        protected void Init(ITransmit reader, Applet applet, bool clean)
        {
            Guard.NullArgument(reader, "reader");
            Init(reader, clean);
            gp.Load(applet);
        }

        protected void Init(ITransmit reader, Applet applet)
        {
            Init(reader, applet, true);
        }
        /// <summary>
        /// Repeats the select, analyze and authenticate part of Init on the existing gp. It does
        /// not create a manager or clean the card, so gp must already be set.
        /// </summary>
        protected void SelectGpApplet()
        {
            try
            {
                gp.SelectByAid(SecurityDomain.DEFAULT_OPEN_AID);
            }
            catch (GPException e)
            {
                if (e.Status == GPStatus.SelectFailed)
                {
                    throw new GPException(e.Status, "OPEN not present - check the JCOP card initialization !");
                }
                else
                {
                    throw e;
                }
            }
            gp.AnalyzeConfiguration();
            gp.Authenticate(SecurityLevel.NoSecurity);
        }

        /// <summary>
        /// Installs the instance from the updater package and applet, selects it, and purges it. It
        /// then sends installParams.ToString() under P1 Reinitialize, which Send splits into chunks
        /// when it exceeds 255 bytes.
        /// </summary>
        protected void Setup(AID aid, InstallParams installParams)
        {
            log.InfoFormat("Install Params : {0}", installParams);
            gp.Install(AIDs.UpdaterPackage.Value, AIDs.UpdaterApplet.Value, aid.Value, null);

            log.Info("Sending the firmware to the applet ..");
            gp.SelectByAid(aid);

            CommandAPDU apdu = new CommandAPDU(ArtemisApplet.CLA,
                                            ArtemisApplet.INS.PutData,
                                            ArtemisApplet.P1.Purge, 0x00, 0x00);
            StatusWord sw = gp.Send(apdu);

            // The purge result is compared against the literal "9000". Any other status word
            // aborts before reinitialization.
            if (sw.Value != "9000")
                throw new UpdaterException(UpdaterStatus.FailedToPurge);

            Send(installParams.ToString(), ArtemisApplet.P1.Reinitialize, 0x00);
        }

        /// <summary>
        /// Non-empty parameters are wrapped as a C9 TLV whose length counts bytes, meaning hex
        /// characters divided by 2. For example, "0102" becomes "C9020102". Null or empty
        /// parameters pass through unchanged. The card is cleaned before the load.
        /// </summary>
        protected void LoadAndInstall(Applet applet, String installParameters, String instanceAID)
        {
            if (!String.IsNullOrEmpty(installParameters))
            {
                // TAG_INSTALL_PARAMETERS + length + params
                installParameters = "C9" + (installParameters.Length / 2).ToString("X2") + installParameters;
            }
            CleanCard();
            gp.Load(applet);

            gp.Install(applet, installParameters, instanceAID);
        }

        /// <summary>
        /// Splits a hex record into PUT DATA commands of at most 255 bytes, each with the same p1
        /// and p2. For example, 600 bytes (1200 hex characters) go out as 255, 255 and 90. An empty
        /// record sends nothing.
        /// </summary>
        protected void Send(string record, byte p1, byte p2)
        {
            while (record.Length / 2 > 255)
            {
                byte[] data = Util.HexStringToByteArray(record.Substring(0, 255 * 2));

                CommandAPDU apdu = new CommandAPDU(ArtemisApplet.CLA,
                                                ArtemisApplet.INS.PutData,
                                                p1,
                                                p2,
                                                data);
                SendApdu(apdu);

                // remove 255 bytes
                record = record.Remove(0, data.Length * 2);
            }

            if ((record.Length / 2) > 0)
            {
                byte[] data = Util.HexStringToByteArray(record);

                CommandAPDU apdu = new CommandAPDU(ArtemisApplet.CLA,
                                                ArtemisApplet.INS.PutData,
                                                p1,
                                                p2,
                                                data);
                SendApdu(apdu);
            }
        }

        protected void CleanCard()
        {
            DeleteUpdaterPackageAndInstances(gp);
        }

        /// <summary>
        /// Any status word flagged as an error is logged and turned into UpdaterException with
        /// Expected9000. The rest of the record is then not sent.
        /// </summary>
        private void SendApdu(CommandAPDU apdu)
        {
            log.DebugFormat("Send -> {0}", apdu.ToHexString());
            StatusWord sw = gp.Send(apdu);
            log.DebugFormat("Answer <- {0}", sw);

            // Check for 9000
            if (sw.Error)
            {
                log.ErrorFormat("Expected 9000 but received {0}", sw.Value);
                throw new UpdaterException(UpdaterStatus.Expected9000);
            }
        }
    }
}
