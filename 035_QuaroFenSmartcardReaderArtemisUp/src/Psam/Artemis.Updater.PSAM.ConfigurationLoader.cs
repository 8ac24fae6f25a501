/*
 * Loads SNMP key configuration into a Production SAM over an ISO 7816 SNMP channel.
 * LoadSnmpLoaderSNMPKeys and LoadKeys each open a SnmpOverISO7816 on the card and read its active
 * engine ID and user name. They then obtain one SNMP SET message per key and transmit it, turning
 * card status words into UpdaterStatus values. In dev mode the messages are built locally by
 * GenerateLocalSNMPMessage; otherwise they are fetched from the SDI retrieve service. For Elite
 * customers, LoadKeys also resolves per-customer key OIDs through the MIB service, asks the
 * generate-data service for a key when none is found, and finally sends a diversifier key.
 */
using System;
using System.Linq;
using log4net;
using System.Reflection;
using QuaroFen.SDI.WebServices.Helpers;
using QuaroFen.Smartcard.Snmp;
using QuaroFen.SDI.SnmpV3;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater.Psam
{
    /// <summary>
    /// Holds no instance state; each method builds its own service clients from the URLs it is
    /// given.
    /// </summary>
    public class PSAMConfigurationLoader
    {
        /// <summary>
        /// Shared log4net logger named after this class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Looks up the DER node name for the diversifier entry of an ICE number; for example,
        /// number 123 asks for "Keys.Diversifiers.123". LoadKeys uses the result as the source OID
        /// of the Elite diversifier request, and exceptions from the MIB service are not caught
        /// here.
        /// </summary>
        private string GetOidFromDER(string mibUrl, string iceNumber)
        {
            string dotLimitedName = "Keys.Diversifiers." + iceNumber;

            MibService mibService = new MibService(mibUrl);
            return mibService.GetDerNodeName(dotLimitedName);
        }

        /// <summary>
        /// Asks the generate-data service to create a key of length keyLen under dotLimitedName,
        /// then reads back its DER node name from the MIB service. Only a failure of that read-back
        /// is turned into UpdaterException; exceptions from Generate reach the caller unchanged.
        /// </summary>
        private string GenerateKey(string generateDataUrl, string mibUrl,int keyLen, string dotLimitedName)
        {
            string derNodeName = string.Empty;

            GenerateDataItemService service = new GenerateDataItemService(generateDataUrl);

            QuaroFen.SDI.WebServices.GenerateDataItem.profile profile = new SDI.WebServices.GenerateDataItem.profile();

            // Run at local time T, effectiveDate is the date seven days before T and
            // expirationDate the date ten years after T, both formatted as yyyy-MM-dd from the
            // machine's local clock.
            profile.effectiveDate = string.Format("{0:yyyy-MM-dd}", DateTime.Now.AddDays(-7));
            profile.expirationDate = string.Format("{0:yyyy-MM-dd}", DateTime.Now.AddYears(10));
            
            profile.description1 = "Elite SNMP Key";
            profile.description2 = "Elite SNMP Key";

            profile.intendedUsage = new byte[] { 0x7F };
            profile.lifecyclePhase = "OP";
            profile.lifecycleState = "ACTIVES";
            
            profile.operationMode = "P";

            profile.ownerEmail = "keyowner@example.com";
            profile.remarks = "Generated from Production SAM and Config cards";

            // Generate runs before the lookup below so that the lookup can find the node that was
            // just created.
            service.Generate(profile, dotLimitedName, false, keyLen, "Artemis-UPDATER");            
            
            try
            {
                MibService s = new MibService(mibUrl);
                derNodeName = s.GetDerNodeName(dotLimitedName);
            }
            catch
            {
                // The lookup's own exception is not attached; only this message reaches the
                // caller.
                throw new UpdaterException("Could not generate Elite Key");
            }
            
            return derNodeName;
        }

        /// <summary>
        /// Returns the DER node name for dotLimitedName. It reuses an existing key when the MIB
        /// service finds one and otherwise generates one through GenerateKey with key length 16.
        /// </summary>
        private string GetEliteOid(string generateDataUrl, string mibUrl, string dotLimitedName)
        {
            MibService mibService = new MibService(mibUrl);

            string derNodeName = string.Empty;
            try
            {
                // Maybe the key is already generated 
                derNodeName = mibService.GetDerNodeName(dotLimitedName);
            }
            catch (SDIException)
            {
            }


            // A fault from the service and an empty result both lead to generation; a
            // communication error is passed to the caller.
            if (string.IsNullOrEmpty(derNodeName))
            {
                derNodeName = GenerateKey(generateDataUrl, mibUrl, 16, dotLimitedName);
            }

            return derNodeName;
        }

        /// <summary>
        /// Builds an SNMPv3 SET message locally for one OID and value, so dev mode needs no SDI
        /// call. SetConfiguration receives the fixed authentication and privacy key strings
        /// together with the card's engine ID and user name, and it must run before
        /// buildSnmpMessage. The flags end up as REPORTABLE | AUTHENTICATE | ENCRYPT.
        /// </summary>
        private string GenerateLocalSNMPMessage(string engineID, string userName, string oid, string value)
        {
            SnmpV3 o = new SnmpV3();

            o.EngineId = engineID;
            o.Username = userName;
            ProtocolFlags pflags = ProtocolFlags.REPORTABLE;
            string authkey = "00000000000000000000000000000000";
            string privkey = "00000000000000000000000000000000";
            o.SetConfiguration(authkey, privkey, engineID, userName);
            pflags = pflags | ProtocolFlags.AUTHENTICATE | ProtocolFlags.ENCRYPT;
            string smsg = o.buildSnmpMessage(PDUType.SET, oid, value, pflags);

            return smsg;
        }

        /// <summary>
        /// Sets the two SnmpLoader master keys on the card. Dev mode builds and transmits the
        /// privacy key message first, then the authentication key. Otherwise the authentication key
        /// message is fetched from SDI and transmitted before the privacy key. An SDI failure
        /// becomes ProblemGetMessageFromSDI, and transmit failures are mapped by status word.
        /// </summary>
        public void LoadSnmpLoaderSNMPKeys(ProductionSam psam, PSAMConfigurationUpdaterSettings info)
        {
            log.Info("Loading SnmpLoader SNMP Keys in the Production SAM...");

            using (var snmp = new SnmpOverISO7816(psam))
            {
                string entityID, userName;
                // Every message in this method is built or fetched for the engine ID and user name
                // read here.
                snmp.GetCurrentActiveEntity(out entityID, out userName);

                string snmpMessage;

                if (info.DevMode)
                {                    
                    snmpMessage = GenerateLocalSNMPMessage(entityID, userName, info.SnmpLoaderMasterPrivKeyOid, "00000000000000000000000000000000");
                    snmp.Transmit(snmpMessage);
                    
                    snmpMessage = GenerateLocalSNMPMessage(entityID, userName, info.SnmpLoaderMasterAuthKeyOid, "00000000000000000000000000000000");
                    snmp.Transmit(snmpMessage);
                }
                else
                {
                    RetrieveService retrieveService = new RetrieveService(info.SDIRetrieveServiceUrl);
                    try
                    {
                        // Both OID arguments are the same setting here, whereas LoadKeys passes
                        // entry.Oid and entry.TargetOid, which can differ.
                        snmpMessage = retrieveService.GetItem(entityID, userName, info.SnmpLoaderMasterAuthKeyOid, info.SnmpLoaderMasterAuthKeyOid);
                    }
                    catch (Exception ex)
                    {
                        log.ErrorFormat("Problems in getting response from SDI ..", ex);
                        throw new UpdaterException(UpdaterStatus.ProblemGetMessageFromSDI, ex);
                    }

                    try
                    {
                        snmp.Transmit(snmpMessage);
                    }
                    catch (SnmpOverISO7816Exception s)
                    {
                        // 6F19 maps to InvalidSNMPMessageAuthentication and 6F05 to
                        // InvalidSNMPMessage; any other status word becomes PSAMUnknownError. Each
                        // case throws, so the privacy key is never requested after a rejected
                        // authentication key.
                        if (s.StatusWord == "6F19")
                        {
                            log.ErrorFormat(QuaroFen.Util.GetEnumDescription(UpdaterStatus.InvalidSNMPMessageAuthentication), s);
                            throw new UpdaterException(UpdaterStatus.InvalidSNMPMessageAuthentication, s);
                        }
                        else if (s.StatusWord == "6F05")
                        {
                            log.ErrorFormat(QuaroFen.Util.GetEnumDescription(UpdaterStatus.InvalidSNMPMessage), s);
                            throw new UpdaterException(UpdaterStatus.InvalidSNMPMessage, s);
                        }
                        else
                        {
                            throw new UpdaterException(UpdaterStatus.PSAMUnknownError);
                        }
                    }

                    try
                    {
                        // Reached only after the card accepted the authentication key message.
                        snmpMessage = retrieveService.GetItem(entityID, userName, info.SnmpLoaderMasterPrivKeyOid, info.SnmpLoaderMasterPrivKeyOid);
                    }
                    catch (Exception ex)
                    {
                        log.ErrorFormat("Problems in getting response from SDI ..", ex);
                        throw new UpdaterException(UpdaterStatus.ProblemGetMessageFromSDI, ex);
                    }

                    try
                    {
                        snmp.Transmit(snmpMessage);
                    }
                    catch (SnmpOverISO7816Exception s)
                    {
                        if (s.StatusWord == "6F19")
                        {
                            log.ErrorFormat(QuaroFen.Util.GetEnumDescription(UpdaterStatus.InvalidSNMPMessageAuthentication), s);
                            throw new UpdaterException(UpdaterStatus.InvalidSNMPMessageAuthentication, s);
                        }
                        else if (s.StatusWord == "6F05")
                        {
                            log.ErrorFormat(QuaroFen.Util.GetEnumDescription(UpdaterStatus.InvalidSNMPMessage), s);
                            throw new UpdaterException(UpdaterStatus.InvalidSNMPMessage, s);
                        }
                        else
                        {
                            throw new UpdaterException(UpdaterStatus.PSAMUnknownError, s);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the configuration applet, appends the application master keys and their Elite
        /// variants to info.Records, then sends every KEY record in that list to the card. Because
        /// entries are appended to the caller's list, records already present are sent too, and a
        /// second call on the same settings appends the keys again. For example, with
        /// ForEliteCustomer set, four entries are appended in the order auth, Elite auth, priv,
        /// Elite priv; outside dev mode the Elite diversifier is then sent last.
        /// </summary>
        public void LoadKeys(ProductionSam psam, PSAMConfigurationUpdaterSettings info)
        {
            using (var snmp = new SnmpOverISO7816(psam))
            {
                // ----------------------------------------------------------
                // Select Artemis Applet
                // ----------------------------------------------------------
                log.DebugFormat("Send -> {0}", "A0FE0000");
                // The select command goes straight through psam.Transmit, not through the SNMP
                // channel; any answer other than 9000 stops the load before anything is written.
                string result = psam.Transmit("A0FE0000");

                log.DebugFormat("Answer <- {0}", result);

                if (result != "9000")
                {
                    log.ErrorFormat("Expected 9000 but received {0}", result);
                    throw new UpdaterException(UpdaterStatus.ErrorSelectingConfigurationApplet);
                }


                string entityID, userName;
                // Read only after the select succeeded; every message below is built or fetched
                // for this engine ID and user name.
                snmp.GetCurrentActiveEntity(out entityID, out userName);


                ConfigurationEntry ce = null;

                // ----------------------------------------------------------
                // Application Master Authentication Key
                // ----------------------------------------------------------
                ce = new ConfigurationEntry();
                // For the standard keys, Oid and TargetOid are the same setting.
                ce.Oid = info.ApplicationMasterAuthKeyOid;
                ce.TargetOid = info.ApplicationMasterAuthKeyOid;
                ce.Type = ConfigurationEntryType.KEY;

                // Value is set only in dev mode, where GenerateLocalSNMPMessage needs it; outside
                // dev mode Value stays unset because the message comes from SDI.
                if (info.DevMode)
                {
                    ce.Value = "00000000000000000000000000000000";
                }

                info.Records.Add(ce);

                // ----------------------------------------------------------
                // Application Master Authentication Key for ELITE customer
                // ----------------------------------------------------------
                if (info.ForEliteCustomer)
                {
                    var dotLimitedName = "Keys.Artemis.Firmware.Master_Auth_Key." + info.EliteReferenceNumber;

                    ce = new ConfigurationEntry();
                    ce.Type = ConfigurationEntryType.KEY;
                    // The Oid lookup may also trigger key generation, so this line can contact two
                    // services. TargetOid below is the base auth OID followed by
                    // AsciiStringToHexString of the reference number.
                    ce.Oid = GetEliteOid(info.SDIGenerateDataServiceUrl, info.SDIMibServiceUrl, dotLimitedName);
                    ce.TargetOid = info.ApplicationMasterAuthKeyOid + QuaroFen.Util.AsciiStringToHexString(info.EliteReferenceNumber);

                    if (info.DevMode)
                    {
                        ce.Value = "00000000000000000000000000000000";
                    }

                    info.Records.Add(ce);
                }

                // ----------------------------------------------------------
                // Application Master Private Key
                // ----------------------------------------------------------
                ce = new ConfigurationEntry();
                ce.Oid = info.ApplicationMasterPrivKeyOid;
                ce.TargetOid = info.ApplicationMasterPrivKeyOid;
                ce.Type = ConfigurationEntryType.KEY;

                if (info.DevMode)
                {
                    ce.Value = "00000000000000000000000000000000";
                }

                info.Records.Add(ce);

                // ----------------------------------------------------------
                // Application Master Private Key for ELITE customer
                // ----------------------------------------------------------
                if (info.ForEliteCustomer)
                {
                    // Follows the same pattern as the Elite authentication entry, using the
                    // Master_Priv_Key name and the base private key OID.
                    var dotLimitedName = "Keys.Artemis.Firmware.Master_Priv_Key." + info.EliteReferenceNumber;

                    ce = new ConfigurationEntry();
                    ce.Type = ConfigurationEntryType.KEY;
                    ce.Oid = GetEliteOid(info.SDIGenerateDataServiceUrl, info.SDIMibServiceUrl, dotLimitedName);
                    ce.TargetOid = info.ApplicationMasterPrivKeyOid + QuaroFen.Util.AsciiStringToHexString(info.EliteReferenceNumber);

                    if (info.DevMode)
                    {
                        ce.Value = "00000000000000000000000000000000";
                    }

                    info.Records.Add(ce);
                }

                // iterate over the list to figure out what we have 
                log.Info("Sending the configuration data to the PSAM ..");

                // Null records are skipped, and records whose Type is not KEY are not sent by this
                // loop. Records go out in list order, so the first rejection by the card stops all
                // the ones after it.
                foreach (var entry in info.Records.Where(s => s != null))
                {
                    // for key type we need to fetch the value from SDI
                    if (entry.Type == ConfigurationEntryType.KEY)
                    {
                        log.DebugFormat("Fetching the Value (SNMP message) for Oid - {0}", entry.Oid);
                        string snmpMessage = string.Empty;

                        if (info.DevMode)
                        {
                            // In dev mode, a record whose Value is "NA" aborts the whole load
                            // before anything is sent for it.
                            if ( entry.Value == "NA")
                            {
                                throw new UpdaterException("Key Value can not be NA in dev mode");
                            }

                            snmpMessage = GenerateLocalSNMPMessage(entityID, userName, entry.Oid, entry.Value);
                        }
                        else
                        {
                            // A new RetrieveService is created for each record. Any exception from
                            // GetItem is logged and rethrown as ProblemGetMessageFromSDI, with the
                            // original exception as inner.
                            RetrieveService retrieveService = new RetrieveService(info.SDIRetrieveServiceUrl);
                            try
                            {
                                snmpMessage = retrieveService.GetItem(entityID, userName, entry.Oid, entry.TargetOid);
                            }
                            catch (Exception ex)
                            {
                                log.ErrorFormat("Problems in getting response from SDI ..", ex);
                                throw new UpdaterException(UpdaterStatus.ProblemGetMessageFromSDI, ex);
                            }
                        }

                        try
                        {
                            snmp.Transmit(snmpMessage);

                        }
                        catch (SnmpOverISO7816Exception s)
                        {
                            // Besides the mappings used elsewhere, this handler also maps 6F0D to
                            // PSAMFull.
                            if (s.StatusWord == "6F19")
                            {
                                log.ErrorFormat(QuaroFen.Util.GetEnumDescription(UpdaterStatus.InvalidSNMPMessageAuthentication), s);
                                throw new UpdaterException(UpdaterStatus.InvalidSNMPMessageAuthentication, s);
                            }
                            else if (s.StatusWord == "6F05")
                            {
                                log.ErrorFormat(QuaroFen.Util.GetEnumDescription(UpdaterStatus.InvalidSNMPMessage), s);
                                throw new UpdaterException(UpdaterStatus.InvalidSNMPMessage, s);
                            }
                            else if (s.StatusWord == "6F0D")
                            {
                                log.ErrorFormat(QuaroFen.Util.GetEnumDescription(UpdaterStatus.PSAMFull), s);
                                throw new UpdaterException(UpdaterStatus.PSAMFull, s);
                            }
                            else
                            {
                                throw new UpdaterException(UpdaterStatus.PSAMUnknownError, s);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.ErrorFormat("An Error occurred when trying to set the config value ...",ex);
                            throw ex;
                        }
                    }
                }

                // This is additional if we are using Elite card may require special diversification key
                if (!info.DevMode && info.ForEliteCustomer)
                {
                    // Fetch the OID for Elite's diversifier key and transmit to PSAM
                    var dotLimitedName = GetOidFromDER(info.SDIMibServiceUrl, info.EliteReferenceNumber);

                    // A lookup failure in GetOidFromDER above propagates unwrapped; only the
                    // GetItem call below is turned into ProblemGetMessageFromSDI.
                    RetrieveService retrieveService = new RetrieveService(info.SDIRetrieveServiceUrl);
                    string snmpMessage = null;

                    try
                    {
                        // The source is the DER node name from the MIB lookup, and the target is
                        // AsciiStringToHexString of the reference number with no base OID prefix,
                        // unlike the Elite key entries.
                        snmpMessage = retrieveService.GetItem(entityID, userName, dotLimitedName,
                                                              QuaroFen.Util.AsciiStringToHexString(
                                                                  info.EliteReferenceNumber));
                    }
                    catch (Exception ex)
                    {
                        log.ErrorFormat("Problems in getting response from SDI ..", ex);
                        throw new UpdaterException(UpdaterStatus.ProblemGetMessageFromSDI, ex);
                    }

                    try
                    {
                        snmp.Transmit(snmpMessage);
                    }
                    catch (SnmpOverISO7816Exception s)
                    {
                        // There is no PSAMFull case here, so 6F0D falls through to
                        // PSAMUnknownError.
                        if (s.StatusWord == "6F19")
                        {
                            log.ErrorFormat(QuaroFen.Util.GetEnumDescription(UpdaterStatus.InvalidSNMPMessageAuthentication), s);
                            throw new UpdaterException(UpdaterStatus.InvalidSNMPMessageAuthentication, s);
                        }
                        else if (s.StatusWord == "6F05")
                        {
                            log.ErrorFormat(QuaroFen.Util.GetEnumDescription(UpdaterStatus.InvalidSNMPMessage), s);
                            throw new UpdaterException(UpdaterStatus.InvalidSNMPMessage, s);
                        }
                        else
                        {
                            throw new UpdaterException(UpdaterStatus.PSAMUnknownError, s);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches exceptions from Transmit other than SnmpOverISO7816Exception,
                        // then logs and rethrows them.
                        log.ErrorFormat("An Error occurred when trying to set the config value ...", ex);
                        throw ex;
                    }
                }

            }

        }
    }
}
