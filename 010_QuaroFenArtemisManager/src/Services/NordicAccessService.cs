/*
 * Drives the phone side of a Nordic BLE front-end firmware update on a reader. It first waits on
 * reader state notifications until the reader is ready for Nordic access, and then exchanges BLE
 * fragments that open, start, initialise flash for and close the transfer.
 * WaitForSelectionNordicFirmwareUpgradeAsync gathers minimal hardware and firmware data through an
 * inspection session, uses the BLE CPU type and core board revision to decide whether an upgrade
 * applies, and then asks the reader to enter BLE special mode. The fragment senders share one
 * pattern: write a fragment on the connection's BLE channel, read responses until a decisive one
 * arrives, and report link loss as false. The small protected wrappers each pair one protocol
 * message with the acknowledge it expects.
 */
using System;
using System.Threading.Tasks;
using System.Threading;using QuaroFen.Asn1.Messaging.Codec;
using QuaroFen.ArtemisManager.Services.Extensions;using QuaroFen.ArtemisManager.Helpers;using static QuaroFen.ArtemisManager.Helpers.Firmwares;
using QuaroFen.ArtemisManager.BleModule;
using System.Linq;using QuaroFen.ArtemisManager.Interfaces;using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Services
{
    public class NordicAccessService : ReaderBaseService
    {
        /// <summary>
        /// Set to true once the reader's BLE hardware state and Nordic firmware entry are known, or
        /// once RetrieveMinimalInformation has run. The field is private and nothing here clears
        /// it, so an instance runs the inspection session at most until it is set.
        /// </summary>
        private bool m_minimalInspectionPerformed;
        private const string LOG_SENDER = "NordicAccessService";
		/// <summary>
		/// Only its Minor part, 28, is read, in the Indy_G5 checks that compare it with the core
		/// firmware's minor version.
		/// </summary>
		System.Version version = new System.Version("5.28");

        /// <summary>
        /// Hands the log service, reader connector and secure element to ReaderBaseService.
        /// </summary>
        public NordicAccessService(Plugin.Logging.Abstractions.ILogService logService, string logSender, IReaderConnectorService readerConnectorService, ISeosSecureElement secureElement) 
            : base(logService, readerConnectorService, secureElement)
        {            
        }

        /// <summary>
        /// Once the flag is set, this returns true without looking at the reader data again.
        /// Otherwise it sets the flag only when the BLE feature state is no longer NotDetermined
        /// and a Nordic firmware entry exists. For example, if BLE is known but Nordic is null, it
        /// returns false and the caller runs an inspection session.
        /// </summary>
        private bool CheckMinimalInformationAvailable()
        {
            if(!m_minimalInspectionPerformed)
            {
                bool check = true;
                if (m_currentReaderInfo.HardwareInfo.BLE == FeatureState.NotDetermined) check = false;
                if (m_currentReaderInfo.FirmwareInfo.Nordic == null) check = false;
                if (check)
                {
                    m_minimalInspectionPerformed = true;
                }
            }
            return m_minimalInspectionPerformed;
        }

        /// <summary>
        /// Queries BLE hardware support with argument false and then marks inspection as done
        /// whatever that query found. The next CheckMinimalInformationAvailable call therefore
        /// returns true even if the fields it checks are still unset. It always returns true.
        /// </summary>
        private async Task<bool> RetrieveMinimalInformation()
        {
            await m_readerConnector.HasHwBleSupport(false);
            m_minimalInspectionPerformed = true;
            return true;
        }	   
		   
		/// <summary>
		/// Loops on reader state notifications until one of them decides the outcome. It returns
		/// ReadyForNordicAccessOperation when the reader can take Nordic access fragments, and
		/// NotApplicable when no upgrade is warranted or the state is unexpected.
		/// allowIdenticalUpgrade goes straight to the upgrade predicates. Cancellation propagates,
		/// link-loss exceptions are swallowed so the loop keeps waiting, and any other exception is
		/// logged and rethrown.
		/// </summary>
		protected async Task<SelectedOperation> WaitForSelectionNordicFirmwareUpgradeAsync(bool allowIdenticalUpgrade, CancellationToken token)
        {
            m_log.Debug(LOG_SENDER, "WaitForSelectionNordicFirmwareUpgradeAsync");
            ResetKnownReaderState(true);
            // Holds a state to handle on the next pass without waiting for a new notification; it
            // is set only after Seos admin authentication succeeds.
            ReaderState? pendingState = null;
            for (;;)
            {
                try
                {
                    // A pending state is used first and then cleared, so it is processed exactly
                    // once.
                    var readerState = pendingState ?? await WaitForReaderStateNotificationAsync(null, token);
                    pendingState = null;
                    switch (readerState)
                    {
                        // Order matters here: minimal info first, then the applicability decision,
                        // then the authentication check, and only then the BLE special mode
                        // request.
                        case ReaderState.MobileSeosAdminCardOperation:
							// Without minimal info, an inspection session runs: request
							// EnableInspection, read the system info, latch the flag, end the
							// session and drop the connection. The next matching notification then
							// passes this check.
							if (!CheckMinimalInformationAvailable())
                            {
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection, SamBootloadAdditionalParameter.None);
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                                await RetrieveMinimalInformation();
                                await TerminateSeosAdminCardAppSessionAsync(false);
                                // After the connection is released, continue goes back to waiting
                                // for a new notification instead of going on with this one.
                                await m_readerConnector.ReleaseConnection(false);
                                continue;
                            }
                            {
                                // For NRF51, the reference firmware version comes from the core
                                // board revision. EV2 keeps the NRF51 default, EV3 and Eureka use
                                // their RevF variants, and Indy_G5 takes the NRF52 keypad Stingray
                                // version. Any other revision keeps the default assigned first.
                                if (m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF51)
                                {
                                    System.Version current_version = NRF51FirmwareInfo.FirmwareVersion;
	                                        if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.EV2)
                                            {   
	                                        current_version = NRF51FirmwareInfo.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.EV3)
                                            {   
	                                        current_version = NRF51FirmwareInfo_RevF.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Eureka)
                                            {   
	                                        current_version = NRF51FirmwareInfo_RevF_Eureka.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Indy_G5)
                                            {   
	                                        current_version = NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.FirmwareVersion;
                                            }
											
									
                                    // When the predicate says no upgrade is needed, the
                                    // physical-reset prompt is hidden and the search ends with
                                    // NotApplicable.
                                    if (!m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(allowIdenticalUpgrade, current_version, m_deviceContext.DeviceInfo.DeviceCommunicationType))
                                    {
                                        m_log.Info(LOG_SENDER, "Forcing removal of the power cycle reader information from the HUD");
                                        HideNeedPhysicalReset();
                                        return SelectedOperation.NotApplicable;
                                    }
                                }

                                // Same mapping for NRF52 with the NRF52 firmware family. A CPU
                                // type that is neither NRF51 nor NRF52 skips both checks and
                                // proceeds as if an upgrade applies.
                                if (m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF52)
                                {
                                    System.Version current_version = NRF52FirmwareInfo.FirmwareVersion;
	                                        if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.EV2)
                                            {   
	                                        current_version = NRF52FirmwareInfo.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.EV3)
                                            {   
	                                        current_version = NRF52FirmwareInfo_RevF.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Eureka)
                                            {   
	                                        current_version = NRF52FirmwareInfo_RevF_Eureka.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Indy_G5)
                                            {   
	                                        current_version = NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.FirmwareVersion;
                                            }
											
									
                                    if (!m_currentReaderInfo.ShouldPerformNordicRF52Upgrade(allowIdenticalUpgrade, current_version, m_deviceContext.DeviceInfo.DeviceCommunicationType))
                                    {
                                        m_log.Info(LOG_SENDER, "Forcing removal of the power cycle reader information from the HUD");
                                        HideNeedPhysicalReset();
                                        return SelectedOperation.NotApplicable;
                                    }
                                }
                            }
                            // An unauthenticated admin session is exited and the connection
                            // released, and the loop then waits for the next notification.
                            if (!IsSeosAdminCardAppAuthenticated)
                            {
                                await SendSeosAdminCardAppSessionExitResponseAsync();
                                await m_readerConnector.ReleaseConnection(false);
                                continue;
                            }
                            await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnterBLESpecialMode, SamBootloadAdditionalParameter.None);
							// Indy_G5 boards return ready only when the core firmware minor
							// version is below version.Minor. For example, core 5.27 gives 27 < 28
							// and returns, while 5.28 or 5.30 goes back to waiting. Only the minor
							// parts are compared, so 4.30 also waits.
							if(m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Indy_G5)
							{
								if(m_readerConnector.DeviceContext.ReaderInfo.FirmwareInfo.Core.Version.Minor < version.Minor)
								return SelectedOperation.ReadyForNordicAccessOperation;
								else
									continue;
							}
							else
                            return SelectedOperation.ReadyForNordicAccessOperation;
                        
						// Same flow after a reader reset, except that no authentication check
						// comes before the BLE special mode request.
						case ReaderState.MobileSeosAdminCardOperationPostReset:
                            if (!CheckMinimalInformationAvailable())
                            {
                                await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnableInspection, SamBootloadAdditionalParameter.None);
                                await ReceiveSystemInfoDataFromSeosAdminCardAppAsync();
                                await RetrieveMinimalInformation();
                                await TerminateSeosAdminCardAppSessionAsync(false);
                                await m_readerConnector.ReleaseConnection(false);
                                continue;
                            }
                            {
                                // Same board-revision mapping and NotApplicable exit as the NRF51
                                // branch of the pre-reset case.
                                if (m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF51)
                                {
                                   
									System.Version current_version = NRF51FirmwareInfo.FirmwareVersion;
	                                        if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.EV2)
                                            {   
	                                        current_version = NRF51FirmwareInfo.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.EV3)
                                            {   
	                                        current_version = NRF51FirmwareInfo_RevF.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Eureka)
                                            {   
	                                        current_version = NRF51FirmwareInfo_RevF_Eureka.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Indy_G5)
                                            {   
	                                        current_version = NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.FirmwareVersion;
                                            }
											
                                    if (!m_currentReaderInfo.ShouldPerformNordicRF51Upgrade(allowIdenticalUpgrade, current_version,  m_deviceContext.DeviceInfo.DeviceCommunicationType))
                                    {
                                        m_log.Info(LOG_SENDER, "Forcing removal of the power cycle reader information from the HUD");
                                        HideNeedPhysicalReset();
                                        return SelectedOperation.NotApplicable;
                                    }
                                }

                                // Same NRF52 mapping and NotApplicable exit as in the pre-reset
                                // case.
                                if (m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF52)
                                {
                                    System.Version current_version = NRF52FirmwareInfo.FirmwareVersion;
											
									  if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.EV2)
                                            {   
	                                        current_version = NRF52FirmwareInfo.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.EV3)
                                            {   
	                                        current_version = NRF52FirmwareInfo_RevF.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Eureka)
                                            {   
	                                        current_version = NRF52FirmwareInfo_RevF_Eureka.FirmwareVersion;
                                            }
                                            else if(m_currentReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Indy_G5)
                                            {   
	                                        current_version = NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.FirmwareVersion;
                                            }
											
									
                                    if (!m_currentReaderInfo.ShouldPerformNordicRF52Upgrade(allowIdenticalUpgrade, current_version,  m_deviceContext.DeviceInfo.DeviceCommunicationType))
                                    {
                                        m_log.Info(LOG_SENDER, "Forcing removal of the power cycle reader information from the HUD");
                                        HideNeedPhysicalReset();
                                        return SelectedOperation.NotApplicable;
                                    }
                                }

                            }
                            // Sent without checking IsSeosAdminCardAppAuthenticated, unlike the
                            // pre-reset path.
                            await m_readerConnector.SendOperationSelectionResponse(AdminOperation.EnterBLESpecialMode, SamBootloadAdditionalParameter.None);
							// Same Indy_G5 minor-version gate as in the pre-reset case: a core
							// minor below 28 returns ready, otherwise the loop waits again.
							if(m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.Indy_G5)
							{
								if(m_readerConnector.DeviceContext.ReaderInfo.FirmwareInfo.Core.Version.Minor < version.Minor)
								return SelectedOperation.ReadyForNordicAccessOperation;
								else
									continue;
							}
							else
							   return SelectedOperation.ReadyForNordicAccessOperation;
                        
                        // The reader already reports BLE special mode, so nothing is sent and the
                        // result is immediate.
                        case ReaderState.BLEExtInBleSpecilMode:
                            return SelectedOperation.ReadyForNordicAccessOperation;

                        // A standard Seos authentication is declined with ISO 7816 status 6A82
                        // (file or application not found), and the loop keeps waiting.
                        case ReaderState.StandardSeosAuthentication:
                            await m_readerConnector.SendResponse(Constants.ISO7816.RESPONSE_6A82);
                            continue;

                        case ReaderState.MobileSeosAdminCardAuthentication:
                            // When Seos processing fails, the loop waits for a new notification.
                            // When it succeeds, the resulting CurrentReaderState is queued in
                            // pendingState and handled on the next pass.
                            if (!await PerformSeosProcessing())
                            {
                                continue;
                            }
                            pendingState = CurrentReaderState;
                            continue;
                            
                        // Any other state ends the search with NotApplicable.
                        default:
                            return SelectedOperation.NotApplicable;
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Link loss falls out of the catch without a return, so the for loop goes back
                    // to waiting for the next notification.
                    if (! m_readerConnector.IsLinkLossException(ex))
                    {
                        m_log.Exception(LOG_SENDER, ex);
                        throw ex;
                    }
                }
            }
        }
		
		  /// <summary>
		  /// Sends one fragment through the extension write and waits for a two-byte extended
		  /// acknowledge. It returns true only on an exact acknowledge match. It returns false when
		  /// the send fails, a null response arrives, a different extended reply arrives, or the
		  /// link is lost; other exceptions are logged and rethrown.
		  /// </summary>
		  protected async Task<bool> SendBleFragment(byte[] fragment, byte expectedAcknowledge)
    {
		
		m_log.Print("NordicAccessService ", "SendBleFragment fragment " + Util.ByteArrayToHexString(fragment));
		
		m_log.Print("NordicAccessService ", "SendBleFragment expectedAcknowledge " + expectedAcknowledge.ToString("X2"));
		
        // The cast yields null for a channel that is not an IBluetoothLEChannel. Its first use is
        // inside the try, so the resulting exception goes through the catch below.
        Plugin.BLE.Abstractions.IBluetoothLEChannel blechannel = m_readerConnector.DeviceContext.CommunicationChannel as Plugin.BLE.Abstractions.IBluetoothLEChannel;          
                        try
                        {
                            m_log.Debug(LOG_SENDER, "Sending BLE fragment ({0}) with expected acknowledge {1}", Util.ByteArrayToHexString(fragment), expectedAcknowledge);
                            if (await blechannel.SendExtensionAsync(fragment))
                            {
                                m_log.Debug(LOG_SENDER, "Suscribing to services...");
                                // Reads responses until one is decisive. Messages that are not two
                                // bytes long, or two-byte ones without the extension type bits,
                                // are skipped and the next one is read.
                                do
                                {
                                    m_log.Debug(LOG_SENDER, "Waiting for result...");
                                    var responseBytes = await blechannel.GetNextCommandAsync();
                                    if (responseBytes == null)
                                    {
                                        m_log.Debug(LOG_SENDER, "Unexpected null BLE response");                                        
                                        break;
                                    }

                                    // Only a two-byte message can be an acknowledge in this
                                    // exchange.
                                    if (responseBytes.Length == 2)
                                    {
                                        // Extended Message type: 101xxxxx
                                        if ((responseBytes[0] & (BleMessages.EXTENSION_TYPE << 5)) == (byte)(BleMessages.EXTENSION_TYPE << 5))
                                        {
                                            // The first byte must equal the shifted extension type
                                            // OR'd with expectedAcknowledge, and the second must
                                            // be 0x01. Any other extended reply ends the exchange
                                            // with false instead of being skipped.
                                            if (responseBytes[0] == (BleMessages.EXTENSION_TYPE << 5 | expectedAcknowledge) && responseBytes[1] == 0x01)
                                            {
                                                m_log.Debug(LOG_SENDER, "BLE fragment properly processed");
												m_log.Print("NordicAccessService ", "BLE fragment properly processed return true");
                                                return true;
                                            }
                                            else
                                            {
                                                m_log.Debug(LOG_SENDER, "Received a fragment response, but not the expected one");
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            m_log.Debug(LOG_SENDER, "Not a fragment response (C-APDU?), keep on analyzing input data");
                                        }
                                    }
                                    else
                                    {
                                        m_log.Debug(LOG_SENDER, "Not a fragment response (C-APDU?), keep on analyzing input data");
                                    }

                                } while (true);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Link loss is reported as a false result instead of an exception.
                            if (m_readerConnector.IsLinkLossException(ex))
                            {
								m_log.Print("NordicAccessService ", "IsLinkLossException return false");
                                return false;
                            }
                            m_log.Exception(LOG_SENDER, ex);
                            throw ex;
                        }

                        // Reached when the send failed, a null response arrived or an extended
                        // reply did not match.
                        m_log.Debug(LOG_SENDER, "BLE fragment NOT properly processed");
						m_log.Print(" NordicAccessService ", "BLE fragment NOT properly processed return false");
                        return false;
    }
	  /// <summary>
	  /// Same exchange and result rules as SendBleFragment, except that the fragment is written
	  /// with SendDataAsync instead of SendExtensionAsync.
	  /// </summary>
	  protected async Task<bool> SendBleFragmentV3(byte[] fragment, byte expectedAcknowledge)
    {
		
		m_log.Print("NordicAccessService ", "SendBleFragment fragment " + Util.ByteArrayToHexString(fragment));
		
		m_log.Print("NordicAccessService ", "SendBleFragment expectedAcknowledge " + expectedAcknowledge.ToString("X2"));
		
        Plugin.BLE.Abstractions.IBluetoothLEChannel blechannel = m_readerConnector.DeviceContext.CommunicationChannel as Plugin.BLE.Abstractions.IBluetoothLEChannel;          
                        try
                        {
                            m_log.Debug(LOG_SENDER, "Sending BLE fragment ({0}) with expected acknowledge {1}", Util.ByteArrayToHexString(fragment), expectedAcknowledge);
                            if (await blechannel.SendDataAsync(fragment))
                            {
                                m_log.Debug(LOG_SENDER, "Suscribing to services...");
                                do
                                {
                                    m_log.Debug(LOG_SENDER, "Waiting for result...");
                                    var responseBytes = await blechannel.GetNextCommandAsync();
                                    if (responseBytes == null)
                                    {
                                        m_log.Debug(LOG_SENDER, "Unexpected null BLE response");                                        
                                        break;
                                    }

                                    if (responseBytes.Length == 2)
                                    {
                                        // Extended Message type: 101xxxxx
                                        if ((responseBytes[0] & (BleMessages.EXTENSION_TYPE << 5)) == (byte)(BleMessages.EXTENSION_TYPE << 5))
                                        {
                                            if (responseBytes[0] == (BleMessages.EXTENSION_TYPE << 5 | expectedAcknowledge) && responseBytes[1] == 0x01)
                                            {
                                                m_log.Debug(LOG_SENDER, "BLE fragment properly processed");
												m_log.Print("NordicAccessService ", "BLE fragment properly processed return true");
                                                return true;
                                            }
                                            else
                                            {
                                                m_log.Debug(LOG_SENDER, "Received a fragment response, but not the expected one");
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            m_log.Debug(LOG_SENDER, "Not a fragment response (C-APDU?), keep on analyzing input data");
                                        }
                                    }
                                    else
                                    {
                                        m_log.Debug(LOG_SENDER, "Not a fragment response (C-APDU?), keep on analyzing input data");
                                    }

                                } while (true);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (m_readerConnector.IsLinkLossException(ex))
                            {
								m_log.Print("NordicAccessService ", "IsLinkLossException return false");
                                return false;
                            }
                            m_log.Exception(LOG_SENDER, ex);
                            throw ex;
                        }

                        m_log.Debug(LOG_SENDER, "BLE fragment NOT properly processed");
						m_log.Print(" NordicAccessService ", "BLE fragment NOT properly processed return false");
                        return false;
    }
	
/// <summary>
/// Variant with a multi-byte acknowledge. A four-byte response succeeds when its first two bytes
/// equal expectedAcknowledge[0] and [1], and a longer response succeeds when byte 1 is 0x82 and
/// byte 2 is 0x00. expectedAcknowledge needs at least two bytes, or the indexing throws and the
/// catch handles it.
/// </summary>
protected async Task<bool> SendBleFragmentV2(byte[] fragment, byte[] expectedAcknowledge)
    {
		
		m_log.Print("NordicAccessService ", "SendBleFragment fragment " + Util.ByteArrayToHexString(fragment));
		
		m_log.Print("NordicAccessService ", "SendBleFragment expectedAcknowledge " + Util.ByteArrayToHexString(expectedAcknowledge));
		
        Plugin.BLE.Abstractions.IBluetoothLEChannel blechannel = m_readerConnector.DeviceContext.CommunicationChannel as Plugin.BLE.Abstractions.IBluetoothLEChannel;          
                        try
                        {
                            m_log.Debug(LOG_SENDER, "Sending BLE fragment ({0}) with expected acknowledge {1}", Util.ByteArrayToHexString(fragment), expectedAcknowledge);
                            // The send sits in the loop condition, so every response that does not
                            // match causes the same fragment to be sent again. The loop ends with
                            // false only when a send fails or a null response arrives.
                            while (await blechannel.SendDataAsync(fragment))
                            {
                                m_log.Debug(LOG_SENDER, "Suscribing to services...");
	
                                    m_log.Debug(LOG_SENDER, "Waiting for result...");
                                    var responseBytes = await blechannel.GetNextCommandAsync();
                                    if (responseBytes == null)
                                    {
                                        m_log.Debug(LOG_SENDER, "Unexpected null BLE response");                                        
                                        break;
                                    }

                                    if (responseBytes.Length == 4)
                                    {
                                            if (responseBytes[0] == expectedAcknowledge[0] && responseBytes[1] == expectedAcknowledge[1])
                                            {
                                                m_log.Debug(LOG_SENDER, "BLE fragment properly processed");
												m_log.Print("NordicAccessService ", "BLE fragment properly processed return true");
                                                return true;
                                            }
                                            else
                                            {
                                                m_log.Debug(LOG_SENDER, "Not a fragment response (C-APDU?), keep on analyzing input data");
                                            }
                                    }
									else if (responseBytes.Length > 4)
                                    {
                                            // Longer responses are matched against this fixed byte
                                            // pair rather than against expectedAcknowledge.
                                            if (responseBytes[1] == 0x82 && responseBytes[2] == 0x00)
                                            {
                                                m_log.Debug(LOG_SENDER, "BLE fragment properly processed");
												m_log.Print("NordicAccessService ", "BLE fragment properly processed return true");
                                                return true;
                                            }
                                            else
                                            {
                                                m_log.Debug(LOG_SENDER, "Not a fragment response (C-APDU?), keep on analyzing input data");
                                            }
                                    }
                                    else
                                    {
                                        m_log.Debug(LOG_SENDER, "Not a fragment response (C-APDU?), keep on analyzing input data");
                                    }

                            }
                        }
                        catch (Exception ex)
                        {
                            if (m_readerConnector.IsLinkLossException(ex))
                            {
								m_log.Print("NordicAccessService ", "IsLinkLossException return false");
                                return false;
                            }
                            m_log.Exception(LOG_SENDER, ex);
                            throw ex;
                        }

                        m_log.Debug(LOG_SENDER, "BLE fragment NOT properly processed");
						m_log.Print(" NordicAccessService ", "BLE fragment NOT properly processed return false");
                        return false;
    }

	
	  /// <summary>
	  /// Opens firmware access by sending FRAGMENT_FW_UPDATE through the extension write and
	  /// expecting BOOTLOADER_READY as the extended acknowledge.
	  /// </summary>
	  protected Task<bool> OpenNordicFirmwareAccess()
    {
        m_log.Debug(LOG_SENDER, "Sending BLE FRAGMENT_FW_UPDATE");
        return SendBleFragment(BleMessages.FRAGMENT_FW_UPDATE, BleMessages.BOOTLOADER_READY);
    }
	/// <summary>
	/// Expects the same BOOTLOADER_READY acknowledge as OpenNordicFirmwareAccess, but sends
	/// FRAGMENT_FW_UPDATE_V2; the debug text is the same as there.
	/// </summary>
	protected Task<bool> Switch_To_Ble_FW_Update_protocol()
    {
        m_log.Debug(LOG_SENDER, "Sending BLE FRAGMENT_FW_UPDATE");
        return SendBleFragment(BleMessages.FRAGMENT_FW_UPDATE_V2, BleMessages.BOOTLOADER_READY);
    }
	
		/// <summary>
		/// Turns on subscription on the BLE channel, then sends FRAGMENT_END_OF_IMAGE and expects
		/// END_OF_TRANSACTION. Here the cast result is used outside any try, so a channel that is
		/// not BLE throws straight from this method.
		/// </summary>
		protected Task<bool> CloseNordicFirmwareAccess()
    {
		m_log.Print("NordicAccessService ", "CloseNordicFirmwareAccess ");
        m_log.Debug(LOG_SENDER, "Sending BLE FRAGMENT_END_OF_IMAGE");
		Plugin.BLE.Abstractions.IBluetoothLEChannel blechannel = m_readerConnector.DeviceContext.CommunicationChannel as Plugin.BLE.Abstractions.IBluetoothLEChannel;   

		blechannel.isSubscribe(true);
		
        return SendBleFragment(BleMessages.FRAGMENT_END_OF_IMAGE, BleMessages.END_OF_TRANSACTION);
    }
	
		 /// <summary>
		 /// Requests flash initialisation through SendBleFragmentV2. Success is therefore the
		 /// REQUEST_INIT_FLASH_ACK prefix in a four-byte reply, or the 0x82 0x00 pattern in a
		 /// longer one.
		 /// </summary>
		 protected Task<bool> OpenNordicFirmwareInitFlashAccess()
    {
        m_log.Debug(LOG_SENDER, "Sending BLE FRAGMENT_FW_UPDATE");
        return SendBleFragmentV2(BleMessages.REQUEST_INIT_FLASH, BleMessages.REQUEST_INIT_FLASH_ACK);
    }
	
		 /// <summary>
		 /// Sends BEGIN_UPGRADE with SendDataAsync, through SendBleFragmentV3, and expects
		 /// END_OF_TRANSACTION as the extended acknowledge.
		 /// </summary>
		 protected Task<bool> BeginNordicFirmwareUpgrade()
    {
		m_log.Print("NordicAccessService ", "BeginNordicFirmwareUpgrade ");
        return SendBleFragmentV3(BleMessages.BEGIN_UPGRADE, BleMessages.END_OF_TRANSACTION);
    }
	
		
	/// <summary>
	/// Result of WaitForSelectionNordicFirmwareUpgradeAsync, which returns exactly one of these two
	/// values.
	/// </summary>
	protected enum SelectedOperation
	{
		ReadyForNordicAccessOperation,
		NotApplicable,
	}
}
}
