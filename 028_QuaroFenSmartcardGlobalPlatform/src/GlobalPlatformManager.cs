/*
 * Drives GlobalPlatform card management over an ITransmit link: it selects applications, opens a
 * secure channel, loads and installs CAP binaries, lists and deletes AIDs, and replaces
 * security-domain keys. Every command is built as a CommandAPDU and passed to Send, which wraps it
 * according to the SecureChannel's current SecurityLevel. Transmit then picks the reader-specific
 * path. The usual order is Init or SelectByAid, then AnalyzeConfiguration to learn the card's SCP
 * type, then Authenticate, and after that Load, Install, Delete, GetStatus and key changes run
 * under MAC or MAC plus encryption. The challenge fields written by each INITIALIZE UPDATE are
 * shared state that GenerateDEK reads later.
 */
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Smartcard.PCSC;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace QuaroFen.Smartcard.GlobalPlatform
{
    public class GlobalPlatformManager : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Link to the reader. Transmit treats an ArtemisReader specially, and Dispose expects
        /// either that type or a PCSC instance.
        /// </summary>
        private ITransmit _transceiver;
        /// <summary>
        /// The domain whose key set version, key index, AID and keys the authenticated commands
        /// use. Load writes its Aid into INSTALL [for load].
        /// </summary>
        private SecurityDomain _securityDomain;
        /// <summary>
        /// Holds the SCP type and option set by AnalyzeConfiguration, and the SecurityLevel that
        /// decides whether Send MACs or encrypts. Authenticate sets that level only after it
        /// succeeds.
        /// </summary>
        private SecureChannel _secureChannel;
        /// <summary>
        /// Hex text of bytes 0–1 of the latest INITIALIZE UPDATE reply. GenerateDEK splices it into
        /// its derivation data, so derived keys depend on which exchange ran last.
        /// </summary>
        private String _hostChallenge;
        /// <summary>
        /// Hex text of bytes 4–7 of the latest INITIALIZE UPDATE reply, used alongside
        /// _hostChallenge by GenerateDEK.
        /// </summary>
        private String _cardChallenge;
        /// <summary>
        /// Key set version settled by Authenticate: the version the card reports when the domain
        /// asks for version 0, otherwise the domain's own. ChangeSecurityDomainKeys passes it on.
        /// </summary>
        private byte _keyVersion;

        public byte SelectedKeySetVersion
        {
            get { return _keyVersion; }
        }

        /// <summary>
        /// When a master key is supplied, an INITIALIZE UPDATE runs before any field is assigned.
        /// SelectSecurityDomain works only on its argument, so this order holds. The SecureChannel
        /// is then built from a domain whose KeyEnc, KeyMac and KeyDek are already filled in.
        /// </summary>
        public GlobalPlatformManager(ITransmit transport, SecurityDomain securityDomain)
        {
            _transceiver = transport;
            if (securityDomain.MasterKey != null)
            {
                SelectSecurityDomain(securityDomain);
            }
            _securityDomain = securityDomain;
            _secureChannel = new SecureChannel(securityDomain);
        }

        void SelectMasterKeyVersion(byte keyVersion)
        {
            _keyVersion = keyVersion;
        }

        public void SelectByAid(AID aid)
        {
            SelectByAid(Util.HexStringToByteArray(aid.Value));
        }

        /// <summary>
        /// Goes through Send, so once Authenticate has raised the level the SELECT is MACed or
        /// encrypted like any other command.
        /// </summary>
        public void SelectByAid(byte[] aid)
        {
            CommandAPDU cmd = new CommandAPDU(CLA.CLA_00, INS.SELECT, P1.SelectByName, P2.SelectFirstOccOrNext, aid);
            StatusWord result = Send(cmd);
            if (!result.Success)
            {
                log.ErrorFormat("SelectByAid: SW: {0} response: {1} ", result, Util.ByteArrayToHexString(aid));
                // 6A82 and 6A86 are the ISO 7816 status words for "file or application not found"
                // and "incorrect P1/P2". Both are reported as ApplicationNotFound. Every other
                // failure becomes CommunicationFailure carrying the status word.
                if (result.Value.Equals("6A82") || result.Value.Equals("6A86"))
                {
                    throw new GPException(GPStatus.ApplicationNotFound);
                }
                throw new GPException(GPStatus.CommunicationFailure, result.ToString());
            }
        }

        /// <summary>
        /// Selects the card manager through its default AID. Only ApplicationNotFound is rewrapped
        /// with guidance for the operator; any other GPException is rethrown unchanged with its
        /// stack intact.
        /// </summary>
        public void Init()
        {
            try
            {
                SelectByAid(SecurityDomain.DEFAULT_OPEN_AID);
            }
            catch (GPException ex)
            {
                if (ex.Status == GPStatus.ApplicationNotFound)
                {
                    log.Error("Default open AID was refused.");
                    throw new GPException(ex.Status, "Default open AID on the card image was refused. " +
                       "Please contact your card manager and card manufacturer to get their official " +
                       "default open AID and create applets only based on those AIDs. " +
                       "You can manually change the default open AID from this tool as well.");
                }
                throw;
            }
        }

        public void AnalyzeConfiguration()
        {
            // GET DATA with P1 0 and P2 0x66 asks for data object 0066, which carries the card
            // recognition data.
            CommandAPDU cmd = new CommandAPDU(CLA.CLA_80, INS.GET_DATA, 0, (P2)0x66);
            String output;
            StatusWord result = Send(cmd, out output);
            if (!result.Success)
            {
                throw new GPException(GPStatus.FailedAnalyzeConfiguration,
                    String.Format("Could not retrieve card data elements: {0}", result.Value));
            }

            // The expected nesting is tag 0x66 (102) holding 0x73 (115), which holds, among
            // others, 0x64 (100). Only the first element is checked at each of the first two
            // levels. An empty list at either level throws from the indexer rather than as a
            // GPException.
            List<Tlv> list = Tlv.Load(output);
            if (list[0].Tag != 102)
            {
                throw new GPException(GPStatus.FailedAnalyzeConfiguration, "Unexpected response from the card: " + output);
            }
            list = list[0].Children;

            if (list[0].Tag != 115)
            {
                throw new GPException(GPStatus.FailedAnalyzeConfiguration, "Unexpected response from card: " + output);
            }
            list = list[0].Children;

            Tlv data = null;
            foreach (Tlv tlv in list)
            {
                if (tlv.Tag == 100)
                {
                    data = tlv;
                    break;
                }
            }

            if (data == null)
            {
                throw new GPException(GPStatus.FailedAnalyzeConfiguration,
                    "Card does not support Secure Channel Protocols information: " + output);
            }

            // The last two bytes of the first child's value are taken as SCP type and option. For
            // a value ending 02 15, SCPType becomes 0x02 and SCPOption 0x15. Authenticate rejects
            // the card unless byte 11 of its reply equals this SCPType, so this method must run
            // before it.
            data = data.Children[0];
            _secureChannel.SCPType = (SCPType)data.Value[data.Value.Length - 2];
            _secureChannel.SCPOption = data.Value[data.Value.Length - 1];
        }

        /// <summary>
        /// Derives three keys by running PerformDes3Operation with the given master key over three
        /// blocks. Each block is hex text built from derivation constants and the _hostChallenge
        /// and _cardChallenge strings, then converted to bytes. Those fields must already hold
        /// values from an INITIALIZE UPDATE in this session.
        /// </summary>
        void GenerateDEK(byte[] massterKey, out byte[] encKey, out byte[] macKey, out byte[] dek)
        {
            byte[] DUMMY_KEY = Util.HexStringToByteArray((String.Format("{0}{1}{2}{3}{4}{5}",
                Constants.DERIVATION_MAC_VALUE, _hostChallenge, _cardChallenge,
                Constants.DERIVATION_ENC_VALUE, _hostChallenge, _cardChallenge)));
            encKey = SecureChannel.PerformDes3Operation(massterKey, DUMMY_KEY, 0, DUMMY_KEY.Length);

            byte[] DUMMY_KEY2 = Util.HexStringToByteArray(String.Format("{0}{1}{2}{3}{4}{5}",
               Constants.DERIVATION_MAC_VALUE, _hostChallenge, _cardChallenge,
               Constants.DERIVATION_MAC_VALUE, _hostChallenge, _cardChallenge));
            macKey = SecureChannel.PerformDes3Operation(massterKey, DUMMY_KEY2, 0, DUMMY_KEY2.Length);

            byte[] DUMMY_KEY3 = Util.HexStringToByteArray(String.Format("{0}{1}{2}{3}{4}{5}",
               Constants.DERIVATION_DEK_VALUE, _hostChallenge, _cardChallenge,
               Constants.DERIVATION_DEK_VALUE, _hostChallenge, _cardChallenge));
            dek = SecureChannel.PerformDes3Operation(massterKey, DUMMY_KEY3, 0, DUMMY_KEY3.Length);
        }

        void SelectSecurityDomain(SecurityDomain securityDomain)
        {
            // Eight fresh random bytes go out as the challenge, with P1 set to the domain's key
            // set version.
            byte[] hostChallenge = new byte[8];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(hostChallenge);
            }

            CommandAPDU cmd = new CommandAPDU(CLA.CLA_80, INS.INITIALIZE_UPDATE, (P1)securityDomain.KeySetVersion, 0, hostChallenge);
            String output;
            StatusWord result = Send(cmd, out output);
            if (!result.Success)
            {
                throw new GPException("Error during SelectSecurityDomain, SW" + result.ToString());
            }

            // Bytes 0–1 and 4–7 of the reply are stored as hex in the fields GenerateDEK reads, so
            // they must be set before the call below. The derived keys are written straight into
            // the caller's SecurityDomain object.
            byte[] data = Util.HexStringToByteArray(output);
            _hostChallenge = Util.ByteArrayToHexString(data, 0, 2);
            _cardChallenge = Util.ByteArrayToHexString(data, 4, 4);

            byte[] enc, mac, dek;
            GenerateDEK(securityDomain.MasterKey, out enc, out mac, out dek);
            securityDomain.KeyEnc = enc;
            securityDomain.KeyMac = mac;
            securityDomain.KeyDek = dek;
        }

        /// <summary>
        /// Runs the INITIALIZE UPDATE / EXTERNAL AUTHENTICATE pair. The channel is reset before
        /// anything is sent, and SecurityLevel is set only at the very end. A failure at any step
        /// therefore leaves the level as Reset left it.
        /// </summary>
        public void Authenticate(SecurityLevel securityLevel)
        {
            _secureChannel.Reset();
            byte[] hostChallenge = new byte[8];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(hostChallenge);
            }
            CommandAPDU initUpdate = new CommandAPDU(CLA.CLA_80, INS.INITIALIZE_UPDATE, (P1)_securityDomain.KeySetVersion, 0, hostChallenge);
            String output;
            StatusWord result = Send(initUpdate, out output);
            if (!result.Success)
            {
                throw new GPException("Error during SelectSecurityDomain, SW" + result.ToString());
            }
            byte[] data = Util.HexStringToByteArray(output);
            _hostChallenge = Util.ByteArrayToHexString(data, 0, 2);
            _cardChallenge = Util.ByteArrayToHexString(data, 4, 4);

            // Byte 11 of the reply is compared with the SCP type found by AnalyzeConfiguration;
            // byte 10 carries the key version checked next.
            if ((byte)_secureChannel.SCPType != data[11])
            {
                throw new GPException("Card does not support selected SCP");
            }

            // A KeySetVersion of 0 accepts whatever version the card reports, and any other value
            // must equal byte 10. Example: with domain version 0 and reply byte 10 = 0x20, 0x20 is
            // selected.
            if (_securityDomain.KeySetVersion == 0)
            {
                SelectMasterKeyVersion(data[10]);
            }
            else if (_securityDomain.KeySetVersion != data[10])
            {
                throw new GPException("Invalid version of the supplied keys");
            }
            else
            {
                SelectMasterKeyVersion(_securityDomain.KeySetVersion);
            }

            // Hex offsets 24 and 40 with length 16 are reply bytes 12–19 and 20–27. Bytes 12–13
            // also feed ComputeSessionKeys as a 16-bit value. A reply shorter than 28 bytes makes
            // Substring throw.
            byte[] cardCryptogram = Util.HexStringToByteArray(output.Substring(24, 16));
            byte[] hostCryptogram = Util.HexStringToByteArray(output.Substring(40, 16));

            // Generate our own Cryptograms from information we have gathered
            _secureChannel.ComputeSessionKeys(Util.GetUInt16(data, 12));
            // A value computed from the host challenge and bytes 12–19 must equal bytes 20–27. If
            // it does not, authentication stops before EXTERNAL AUTHENTICATE is ever sent.
            byte[] myCardCryptogram = _secureChannel.ComputeCryptogram(hostChallenge, cardCryptogram);
            if (!Util.Compare(myCardCryptogram, hostCryptogram))
            {
                throw new GPException("Error computing cryptogram - cryptograms do not match");
            }


            // The same computation with the arguments swapped gives the host's cryptogram. The
            // command uses CLA 0x84 and P1 set to the requested level. It is MACed here by hand
            // and sent via Transmit rather than Send, so it is not wrapped a second time.
            byte[] myHostCryptogram = _secureChannel.ComputeCryptogram(cardCryptogram, hostChallenge);
            CommandAPDU extAuth = new CommandAPDU(CLA.CLA_84, INS.EXTERNAL_AUTHENTICATE, (P1)securityLevel, 0, myHostCryptogram);
            byte[] apdu = _secureChannel.GenerateCommandMAC(extAuth.ToBytes());
            result = Transmit(apdu, out output);

            if (!result.Success)
            {
                throw new GPException("Error during external authentication " + result);
            }

           // From here on, Send applies MAC or encryption to every later command.
           _secureChannel.SecurityLevel = securityLevel;
        }


        public void Delete(AID aid)
        {
            Delete(aid.Value);
        }

        public void Delete(String aid)
        {
            Delete(Util.HexStringToByteArray(aid));
        }

        /// <summary>
        /// Wraps the AID in a 4F TLV. For example, a 7-byte AID gives 9 data bytes: 4F 07 followed
        /// by the AID.
        /// </summary>
        public void Delete(byte[] aid)
        {
            byte[] aidLengthAsn = new byte[aid.Length + 2];
            aidLengthAsn[0] = 0x4F;
            aidLengthAsn[1] = (byte)aid.Length;
            Array.Copy(aid, 0, aidLengthAsn, 2, aid.Length);

            CommandAPDU command = new CommandAPDU(CLA.CLA_80, INS.DELETE, 0, 0x00, aidLengthAsn);
            StatusWord result = Send(command);
            if (!result.Success)
            {
                // Uses the same status-word mapping as SelectByAid; any other failure becomes
                // DeleteOperationFailed.
                if (result.Value.Equals("6A82") || result.Value.Equals("6A86"))
                {
                    throw new GPException(GPStatus.ApplicationNotFound);
                }

                throw new GPException(GPStatus.DeleteOperationFailed, result.ToString());
            }
        }

        /// <summary>
        /// Deletes AIDs in the order the lists are given, so instances can be removed before the
        /// packages that hold them. Both card listings are fetched once up front and never
        /// refreshed. Matching is exact string equality on Value. Returns true only when every
        /// listed AID was found and deleted; with null or no lists, both counters stay 0 and the
        /// result is true. A failed DELETE throws and stops the remaining work.
        /// </summary>
        public Boolean Delete(params List<AID>[] orderedItemAidsToDelete)
        {
            int deleted = 0;
            int total = 0;

            if (null != orderedItemAidsToDelete && orderedItemAidsToDelete.Length > 0)
            {
                List<AID> appsAndSecDomains = this.GetStatus(GetStatusSubset.ApplicationsAndSecurityDomains);
                List<AID> loadFiles = this.GetStatus(GetStatusSubset.ExecutableLoadFiles);

                foreach (List<AID> ix in orderedItemAidsToDelete)
                {
                    if (null != ix)
                    {
                        total += ix.Count;
                        foreach (AID item in ix)
                        {
                            // deletedBefore lets the load-file search run only when the AID was
                            // not already found among applications and security domains. An AID
                            // present in both listings is therefore deleted and counted once.
                            int deletedBefore = deleted;
                            foreach (AID app in appsAndSecDomains)
                            {
                                if (app.Value == item.Value)
                                {
                                    log.InfoFormat("deleting: {0}", item);
                                    this.Delete(item);
                                    deleted++;
                                    break;
                                }
                            }
                            foreach (AID app in loadFiles)
                            {
                                if (deleted == deletedBefore && app.Value == item.Value)
                                {
                                    log.InfoFormat("deleting: {0}", item);
                                    this.Delete(item);
                                    deleted++;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return (deleted == total);
        }


        public void Install(Applet applet)
        {
            // The empty parameter string becomes C900 in the next overload, and the null instance
            // defaults to the applet AID.
            Install(applet, String.Empty, null);
        }

        /// <summary>
        /// Loads the CAP binary on demand so its AIDs can be read. The default parameters C900 are
        /// the C9 tag with zero length, the minimum the byte-level overload accepts.
        /// </summary>
        public void Install(Applet applet, String installParams, String instance)
        {
            Guard.NullArgument(applet, "applet");
            if (String.IsNullOrEmpty(installParams))
            {
                installParams = "C900";
            }
            if (!applet.Cap.BinaryLoaded)
            {
                applet.Cap.LoadBinary(false);
            }
            byte[] instanceBytes;
            if (String.IsNullOrEmpty(instance))
            {
                instanceBytes = applet.Cap.AppletAid.ToArray();
            }
            else
            {
                instanceBytes = Util.HexStringToByteArray(instance);
            }

            Install(applet.Cap.FileAid.ToArray(), applet.Cap.AppletAid.ToArray(),
                instanceBytes, Util.HexStringToByteArray(installParams));
        }

        public void Install(String packageAid, String appletAid, String instanceAid, String installParams)
        {
            Guard.NullOrEmptyString(packageAid, "packageAid");
            Guard.NullOrEmptyString(appletAid, "appletAid");
            // An empty instance AID falls back to the applet AID, so the instance is created under
            // the applet's own AID.
            if (String.IsNullOrEmpty(instanceAid))
            {
                instanceAid = appletAid;
            }
            if (String.IsNullOrEmpty(installParams))
            {
                installParams = "C900";
            }

            Install(Util.HexStringToByteArray(packageAid), Util.HexStringToByteArray(appletAid),
                Util.HexStringToByteArray(instanceAid), Util.HexStringToByteArray(installParams));
        }

        /// <summary>
        /// Builds INSTALL [for install and make selectable] (P1 0x0C). The data holds the
        /// length-prefixed package, applet and instance AIDs, then 01 00 for a one-byte privileges
        /// field set to zero, then the length-prefixed install parameters, then a final 00 for an
        /// empty install token.
        /// </summary>
        public void Install(byte[] packageAid, byte[] appletAid, byte[] instanceAid, byte[] installParams)
        {
            Guard.Against<ArgumentException>(!AID.IsValid(packageAid), "packageAid");
            Guard.Against<ArgumentException>(!AID.IsValid(appletAid), "appletAid");
            Guard.Against<ArgumentException>(!AID.IsValid(instanceAid), "instanceAid");
            Guard.Against<ArgumentException>(installParams.Length < 2, "installParams must at least contain 2 bytes for c9-length zero byte");

            List<byte> data = new List<byte>();
            data.AddRange(Tlv.GetAsn1Length(packageAid));
            data.AddRange(packageAid);
            data.AddRange(Tlv.GetAsn1Length(appletAid));
            data.AddRange(appletAid);
            data.AddRange(Tlv.GetAsn1Length(instanceAid));
            data.AddRange(instanceAid);
            data.Add(1);
            data.Add(0);
            data.AddRange(Tlv.GetAsn1Length(installParams));
            data.AddRange(installParams);
            data.Add(0);

            CommandAPDU command = new CommandAPDU(CLA.CLA_80, INS.INSTALL, (P1)0x0C, 0x00, data.ToArray());
            StatusWord result = Send(command);
            if (!result.Success)
            {
                throw new GPException(GPStatus.InstallOperationFailed, result.ToString());
            }
        }

        /// <summary>
        /// Sends INSTALL [for load] (P1 0x02), then streams the CAP binary in LOAD blocks. All of
        /// these pass through Send, so they share the current secure channel.
        /// </summary>
        public void Load(Applet app)
        {
            if (!app.Cap.BinaryLoaded)
            {
                app.Cap.LoadBinary(false);
            }

            // The layout is: length and package AID, length and this manager's security-domain
            // AID, length and CAP hash block, then two zero lengths for empty load parameters and
            // load token. Each length is a single byte.
            List<byte> loadFileDataBlock = new List<byte>();
            loadFileDataBlock.Add((byte)app.Cap.FileAid.Count);
            loadFileDataBlock.AddRange(app.Cap.FileAid);
            loadFileDataBlock.Add((byte)_securityDomain.Aid.Length);
            loadFileDataBlock.AddRange(_securityDomain.Aid);
            loadFileDataBlock.Add((byte)app.Cap.HashBlock.Count);
            loadFileDataBlock.AddRange(app.Cap.HashBlock);
            loadFileDataBlock.Add((byte)0);
            loadFileDataBlock.Add((byte)0);

            CommandAPDU cmd = new CommandAPDU(CLA.CLA_80, INS.INSTALL, (P1)0x02, 0x00, loadFileDataBlock.ToArray());
            StatusWord result = Send(cmd);
            if (!result.Success)
            {
                throw new GPException(GPStatus.LoadOperationFailed, result.ToString());
            }

            // Block size starts at 255 data bytes and shrinks by the bytes secure messaging adds,
            // so each wrapped LOAD still fits a short APDU.
            int maxSize = 255;
            switch (_secureChannel.SecurityLevel)
            {
                case SecurityLevel.Mac:
                    //1 byte for C-MAC length + 3 bytes for secure messaging APDU header +" +
                    //"1 byte for minimum padding length
                    maxSize = Util.RoundDownN(8, maxSize - 4) - 6;
                    break;
                case SecurityLevel.MacEncrypt:
                    //1 byte encryption padding
                    maxSize = Util.RoundDownN(8, maxSize) - 9;
                    break;
            }

            int capBinarySize = app.Cap.BinarySize;
            int blockNumber = 0;
            int dataIndex = 0;
            // Example with maxSize 255 and a 600-byte binary: blocks of 255, 255 and 90 bytes get
            // P2 0, 1 and 2. Only the last gets P1 0x80, because only there does dataLength equal
            // the remaining size. P2 is one byte, so block numbers past 255 wrap.
            while (capBinarySize > 0)
            {
                int dataLength = capBinarySize > maxSize ? maxSize : capBinarySize;
                Byte p1 = (Byte)((dataLength - capBinarySize == 0 ? 128 : 0));
                Byte p2 = (Byte)(blockNumber++);

                List<byte> data = new List<byte>();
                for (int i = 0; i < dataLength; i++)
                {
                    data.Add(app.Cap.Binary[dataIndex++]);
                }

                cmd = new CommandAPDU(CLA.CLA_80, INS.LOAD, (P1)p1, (P2)p2, data.ToArray());
                result = Send(cmd);
                if (!result.Success)
                {
                    throw new GPException(GPStatus.LoadOperationFailed, result.ToString());
                }

                capBinarySize -= dataLength;
            }
        }

        public List<AID> GetStatus(GetStatusSubset subset)
        {

            // P1 picks the subset and P2 asks for TLV output. The data 4F 00 is a zero-length AID
            // search criterion, which matches every AID.
            CommandAPDU cmd = new CommandAPDU(CLA.CLA_80, INS.GET_STATUS, (P1)subset,
                (P2)GetStatusOccurrence.ResponseDataPerGroupInTLVFormat,
                new byte[] { 0x4F, 0x00 }); // Get all
            String output;
            StatusWord result = Send(cmd, out output);
            if (!result.Success)
            {
                // ReferencedDataNotFound means the subset is empty, so callers such as Delete see
                // an empty list instead of an exception.
                if (result.SW == StatusWords.ReferencedDataNotFound)
                {
                    // Return empty list
                    return new List<AID>();
                }
                throw new GPException(GPStatus.GetStatusOperationFailed, result.ToString());
            }

            return ParseStatus(output);
        }


        public StatusWord Send(CommandAPDU apdu)
        {
            string output;
            return Send(apdu, out output);
        }


        public StatusWord Send(CommandAPDU apdu, out string output)
        {
            byte[] apduBytes = apdu.ToBytes();
            return Send(apduBytes, out output);
        }

        /// <summary>
        /// The caller's array is copied first, and with no channel or level None the copy goes out
        /// unchanged. Otherwise the MAC is generated from the original bytes. Under MacEncrypt, the
        /// MACed command is then encrypted.
        /// </summary>
        public StatusWord Send(byte[] apdu, out string output)
        {
            byte[] newApduBytes = new byte[apdu.Length];
            apdu.CopyTo(newApduBytes, 0);

            if ((_secureChannel != null) && (_secureChannel.SecurityLevel != SecurityLevel.None))
            {
                newApduBytes = _secureChannel.GenerateCommandMAC(apdu);
                if (_secureChannel.SecurityLevel == SecurityLevel.MacEncrypt)
                {
                    newApduBytes = _secureChannel.Encrypt(newApduBytes);
                }
            }

            return Transmit(newApduBytes, out output);
        }

        /// <summary>
        /// The Artemis path exchanges hex over T=CL and fails on any receive status other than
        /// RX_STAT_OK. It splits the reply: the last four hex characters are the status word and
        /// the rest becomes output. Other transceivers return the status word themselves and fill
        /// output.
        /// </summary>
        StatusWord Transmit(byte[] apdu, out String output)
        {
            if (_transceiver is ArtemisReader)
            {
                RfStatus stat = ((ArtemisReader)_transceiver).TclTranceive(FrameProtocol.EnumType.T, Util.ByteArrayToHexString(apdu), out output);
                RF_RxStatus status = (RF_RxStatus)Util.GetUInt16(stat.Value);
                if (status != RF_RxStatus.RX_STAT_OK)
                {
                    throw new GPException(GPStatus.CommunicationFailure, String.Format("RF status is not OK: {0}", status));
                }
                StatusWord result = new StatusWord(output.Substring(output.Length - 4));
                output = output.Substring(0, output.Length - 4);
                return result;
            }
            return new StatusWord(_transceiver.Transmit(Util.ByteArrayToHexString(apdu), out output));
        }

        void ValidateSecurityDomain(Boolean newVersion, byte keyVersion, byte[] data)
        {
            if (newVersion && data[10] != keyVersion)
            {
                throw new GPException("Card does not support selected SCP");
            }
            if ((byte)_secureChannel.SCPType != data[11])
            {
                throw new GPException("Card does not support selected SCP");
            }
        }


        /// <summary>
        /// Reads a BER length. A first byte up to 0x7F is the length itself. Otherwise its low
        /// nibble gives how many big-endian length bytes follow; 1 to 3 are supported. Example: 82
        /// 01 2C yields 300 with bytesConsumed 3.
        /// </summary>
        static int GetLenFromASN1(MemoryStream ms, out int bytesConsumed)
        {
            bytesConsumed = 1;
            int length = ms.ReadByte();
            if (0x7F < length)
            {
                int numBytes = length & 0x0F;
                switch (numBytes)
                {
                    case 1:
                        bytesConsumed = 2;
                        length = ms.ReadByte();
                        break;

                    case 2:
                        bytesConsumed = 3;
                        length = Convert.ToInt32((ms.ReadByte() << 8) + ms.ReadByte());
                        break;

                    case 3:
                        bytesConsumed = 4;
                        length = Convert.ToInt32((ms.ReadByte() << 16) + (ms.ReadByte() << 8) + ms.ReadByte());
                        break;

                    default:
                        throw new NotSupportedException();
                }
            }
            return length;
        }

        /// <summary>
        /// Walks GET STATUS output as a series of E3 entries, reading each entry's value into its
        /// own stream and scanning it tag by tag. Tags 4F, 84 and C4 become AID objects split into
        /// a 5-byte header and the remaining content. Life cycle, privileges, CE and CC values are
        /// read and discarded. Any other tag, inner or outer, including CD, throws
        /// NotSupportedException and aborts the whole list.
        /// </summary>
        List<AID> ParseStatus(String output)
        {
            MemoryStream ms = new MemoryStream(Util.HexStringToByteArray(output), false);
            List<AID> aidList = new List<AID>();

            while (ms.Position < ms.Length)
            {
                int tag = ms.ReadByte();
                if (tag == 0xE3)
                {
                    int bytesUsed;
                    int len = GetLenFromASN1(ms, out bytesUsed);
                    byte[] value = new byte[len];
                    ms.Read(value, 0, value.Length);

                    using (MemoryStream ms1 = new MemoryStream(value, false))
                    {
                        while (ms1.Position < ms1.Length)
                        {
                            tag = ms1.ReadByte();
                            // 9F starts a two-byte tag, so 9F 70 becomes 0x9F70 and matches the
                            // life-cycle case.
                            if (tag == 0x9F)
                            {
                                // Concatenate with next byte
                                tag = (tag << 8) + ms1.ReadByte();
                            }
                            switch (tag)
                            {
                                case 0x4F:
                                    int sublen = GetLenFromASN1(ms1, out bytesUsed);
                                    byte[] header = new byte[5];
                                    ms1.Read(header, 0, 5);
                                    // An AID value shorter than 5 bytes gives a negative array
                                    // size and throws.
                                    byte[] content = new byte[sublen - 5];
                                    ms1.Read(content, 0, sublen - 5);
                                    AID aid = new AID(header, content);
                                    aidList.Add(aid);
                                    break;

                                case 0x84:
                                    sublen = GetLenFromASN1(ms1, out bytesUsed);
                                    header = new byte[5];
                                    ms1.Read(header, 0, 5);
                                    content = new byte[sublen - 5];
                                    ms1.Read(content, 0, sublen - 5);
                                    aid = new AID(header, content);
                                    aidList.Add(aid);
                                    break;

                                case 0xC4:
                                    sublen = GetLenFromASN1(ms1, out bytesUsed);
                                    header = new byte[5];
                                    ms1.Read(header, 0, 5);
                                    content = new byte[sublen - 5];
                                    ms1.Read(content, 0, sublen - 5);
                                    aid = new AID(header, content);
                                    aidList.Add(aid);
                                    break;

                                case 0x9F70: // Life-Cycle
                                    len = GetLenFromASN1(ms1, out bytesUsed);
                                    value = new byte[len];
                                    ms1.Read(value, 0, value.Length);
                                    break;

                                case 0xC5: // Privileges
                                    len = GetLenFromASN1(ms1, out bytesUsed);
                                    value = new byte[len];
                                    ms1.Read(value, 0, value.Length);
                                    break;

                                case 0xCE:
                                    len = GetLenFromASN1(ms1, out bytesUsed);
                                    value = new byte[len];
                                    ms1.Read(value, 0, value.Length);
                                    break;

                                case 0xCC: // assoc_sd_aid
                                    len = GetLenFromASN1(ms1, out bytesUsed);
                                    value = new byte[len];
                                    ms1.Read(value, 0, value.Length);
                                    break;

                                case 0xCD:
                                default:
                                    throw new NotSupportedException();
                            }
                        }
                    }
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
            return aidList;
        }

        List<AID> ParseGetStatusAID(String output)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Changes the security domain key.
        /// </summary>
        /// <param name="newEncKey">The new encryption key.</param>
        /// <param name="newMacKey">The new mac key.</param>
        /// <param name="newKekey">The new ke key.</param>
        public void ChangeSecurityDomainKeys(Byte[] newEncKey, Byte[] newMacKey, Byte[] newKekey)
        {
            // Builds the key-change command with the version chosen by Authenticate and the
            // domain's key index. It goes out through Send, so it is wrapped at the current level.
            // Any status other than 9000 throws.
            byte[] apdu = _secureChannel.ChangeSecurityDomainKeys(this.SelectedKeySetVersion, _securityDomain.KeyIndex, newEncKey, newMacKey, newKekey);
            String output;
            StatusWord sw = Send(apdu, out output);
            if (sw.Value != "9000")
            {
                throw new GPException(GPStatus.ChangeSecurityDomainKeysFailed);
            }
        }

        /// <summary>
        /// Changes the security domain keys.
        /// </summary>
        /// <param name="masterBaseKey">The master key.</param>
        public void ChangeSecurityDomainKeys(Byte[] masterBaseKey)
        {
            // Derivation reads the challenge fields from the most recent INITIALIZE UPDATE, so
            // Authenticate must already have run in this session.
            Byte[] enc, mac, dek;
            GenerateDEK(masterBaseKey, out enc, out mac, out dek);
            ChangeSecurityDomainKeys(enc, mac, dek);
        }

        /// <summary>
        /// Powers the card down before disposing the transceiver. An ArtemisReader has its RF field
        /// switched off. Any other transceiver is cast to PCSC and disconnected with UnpowerCard,
        /// so a transceiver of another type throws InvalidCastException here.
        /// </summary>
        public void Dispose()
        {
            if (_transceiver != null)
            {
                if (this._transceiver is ArtemisReader)
                {
                    ((ArtemisReader)_transceiver).TurnOffField();
                }
                else
                {
                    ((PCSC.PCSC)_transceiver).Disconnect(CardDispositionMode.UnpowerCard);
                }
                _transceiver.Dispose();
            }
        }
    }
}
