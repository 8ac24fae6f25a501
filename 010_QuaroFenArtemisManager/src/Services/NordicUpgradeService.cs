/*
 * Drives a firmware upgrade of a reader's BLE front-end CPU over a BLE link, picking record sets
 * by CPU type, board revision, downgrade flag and core version. RunAsync waits for the reader to
 * accept the operation, opens upgrade mode, writes bootloader records on RevF and RevFEureka
 * boards, reconnects, then writes the application records. Each record goes through
 * ExecuteFirmwareRecord, which sends it and checks the reader's acknowledgement. On RevFStingray
 * boards writes are wrapped by createWriteCommand and can start from an address the reader reports
 * through UpgradeGetNextAvailableAddress. A failed step retries the whole sequence until a
 * non-link-loss exception ends it.
 */
#region Using Directives

using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.ResX;
using Plugin.Logging.Abstractions;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.CommunicationChannel.Abstractions;
using QuaroFen.ArtemisManager.Models;
using Plugin.BLE.Abstractions;
using System.Linq;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using static QuaroFen.ArtemisManager.Helpers.Firmwares;
using QuaroFen.ArtemisManager.BleModule;
using QuaroFen.ArtemisManager.Helpers;
using Plugin.SeosAdmin.Abstractions;

#endregion

namespace QuaroFen.ArtemisManager.Services
{
  /// <summary>
  /// Adds record writing and progress reporting to the base class's upgrade-mode commands, and
  /// republishes its power-cycle and NFC-presentation prompts as public events.
  /// </summary>
  public class NordicUpgradeService : NordicAccessService, IFirmwareUpgradeService
  {
    /// <summary>
    /// Counts failed records for log lines. Nothing in this class resets it, so the count keeps
    /// growing across retries in RunAsync for the life of the instance.
    /// </summary>
    private int m_errorCount = 0;
    private const string LOG_SENDER = "NordicUpgradeService";

    /// <summary>
    /// Supplies IsDowngradeFirmware, which switches application and bootloader selection to the
    /// _90010 record sets where a branch checks it.
    /// </summary>
    private readonly FirmwareUpDownState _fwUpDownState;

    private const int MIN_PAYLOAD_MSG_LEN = 9;

    private bool SupportResume { get { return false; } }

    public NordicUpgradeService (ILogService logService, IReaderConnectorService readerConnectorService, ISeosSecureElement secureElement, FirmwareUpDownState firmwareUpDownState)
    : base (logService, LOG_SENDER, readerConnectorService, secureElement)
    {
      _fwUpDownState = firmwareUpDownState;
    }

    /// <summary>
    /// Picks the application record set first by BLE CPU type, then by core board revision. CPU
    /// type is read from m_currentReaderInfo, but board revision and core version are read from the
    /// connector's DeviceContext.ReaderInfo. An empty list is returned when the CPU type is neither
    /// NRF51 nor NRF52, or when the board revision matches no branch.
    /// </summary>
    private List<byte[]> SelectNordicFirmware ()
    {
      List<byte[]> firmwareRecords = new List<byte[]>();

      // On NRF51, RevE takes NRF51FirmwareInfo, RevF and RevFEureka take their own sets or the
      // _90010 set when downgrading, and RevFStingray takes the Stingray set whatever the
      // downgrade flag.
      if(m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF51) //1
      {
        if(m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevE) //5
          {
            firmwareRecords = NRF51FirmwareInfo.Records;
          }
        else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevF) //6
        {
          if(_fwUpDownState.IsDowngradeFirmware)
          {
            firmwareRecords = NRF51FirmwareInfo_90010.Records;
          }
          else
          {
            firmwareRecords = NRF51FirmwareInfo_RevF.Records;
          }
        }
        else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFEureka) //7
        {
          if (_fwUpDownState.IsDowngradeFirmware)
          {
            firmwareRecords = NRF51FirmwareInfo_90010.Records;
          }
          else
          {
            firmwareRecords = NRF51FirmwareInfo_RevF_Eureka.Records;
          }
        }
        else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFStingray) //8
        {
          firmwareRecords = NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.Records;
        }
        return firmwareRecords;
      }  
      else if (m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF52) //2
      {
        if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevE) //5
          {
           firmwareRecords = NRF51FirmwareInfo.Records;
          }
        else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevF) //6
        {
          if(_fwUpDownState.IsDowngradeFirmware)
          {
            firmwareRecords = NRF52FirmwareInfo_90010.Records;
          }
          else
          {
            firmwareRecords = NRF52FirmwareInfo_RevF.Records;
          }
        }
        else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFEureka) //7
        {
          if (_fwUpDownState.IsDowngradeFirmware)
          {
            firmwareRecords = NRF52FirmwareInfo_90010.Records;
          }
          else
          {
            firmwareRecords = NRF52FirmwareInfo_RevF_Eureka.Records;
          }
        }
        else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFStingray) //8
        {
          // NRF52 RevFStingray boards with a core version below 5.32 get the STEP1 set instead of
          // the final Stingray set. For example, core 5.31 selects STEP1 and core 5.32 selects the
          // final set.
          if(m_readerConnector.DeviceContext.ReaderInfo.FirmwareInfo.Core.Version < new Version(5, 32))
          {
            firmwareRecords = NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray_STEP1.Records;
          }
          else
          {
            firmwareRecords = NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.Records;
          }
        }
        return firmwareRecords;
      }
      // Reached only when the CPU type matched neither branch, so the list is still empty.
      return firmwareRecords;
    }

    /// <summary>
    /// Builds the bootloader record list on every read. RunAsync reads it several times per loop
    /// pass, so each read re-runs this selection against the same reader state and downgrade flag.
    /// </summary>
    private List<byte[]> FirmwareBootloaderRecords
    {
      get 
      {
        List<byte[]> firmwareRecords = new List<byte[]>();

        if(m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF52) //2
        {
          // The downgrade flag is checked before the board revision, so a downgrade picks the
          // _90010 set on any board revision. Both CPU-type branches choose from the same three
          // record sets.
          if (_fwUpDownState.IsDowngradeFirmware)
          {
            firmwareRecords = NRF52BootloaderFirmwareInfo_90010.Records;
          }
          else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevF)  //6
          {
            firmwareRecords = NRF52BootloaderFirmwareInfo_RevF.Records;
          }
          else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFEureka)  //7
          {
            firmwareRecords = NRF52BootloaderFirmwareInfo_RevF_Eureka.Records;
          }
          return firmwareRecords;
        }
        else if (m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF51) //1
        {
          if (_fwUpDownState.IsDowngradeFirmware)
          {
            firmwareRecords = NRF52BootloaderFirmwareInfo_90010.Records;
          }
          else if(m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevF)  //6
          {
            firmwareRecords = NRF52BootloaderFirmwareInfo_RevF.Records;
          }
          else if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFEureka)  //7
          {
            firmwareRecords = NRF52BootloaderFirmwareInfo_RevF_Eureka.Records;
          }
          return firmwareRecords;
        }
        // Returned when the CPU type is neither NRF52 nor NRF51. An unmatched board revision
        // without the downgrade flag also yields an empty list, and then the bootloader loop in
        // RunAsync runs zero times.
        return new List<byte[]>();
      }
    }

    /// <summary>
    /// Sends one record and waits for a single reply on the BLE channel. Returns true only when the
    /// reply matches the acknowledgement expected for the protocol that newAPI selects. Returns
    /// false on a failed send, a missing or wrong reply, or a link-loss exception, and rethrows any
    /// other exception after logging it.
    /// </summary>
    private async Task<bool> ExecuteFirmwareRecord (byte[] recordData, bool newAPI )
    {
      IBluetoothLEChannel blechannel = m_readerConnector.DeviceContext.CommunicationChannel as IBluetoothLEChannel;

	  // Only the first two bytes of this template are compared against the new-protocol reply. The
	  // remaining two bytes are not checked.
	  byte[] readerresponse = { 0x80, 0x82, 0x00, 0x00 /*Source | Dest |  Length  | Cmd Num */ };

      try
      {
        // The record goes out through the connector's SendResponse, but the acknowledgement is
        // read straight from the BLE channel.
        if(await m_readerConnector.SendResponse(recordData))
        {
          byte[] ret = await blechannel.GetNextCommandAsync();

          if (ret == null)
          {
            m_log.Error (LOG_SENDER, "Error : no response received.");
            return false;
          }

          if (newAPI)
          {
          // New protocol: the reply must be exactly four bytes, starting with 0x80 0x82.
          if (ret.Length == 4 && ret[0] == readerresponse[0] && ret[1] == readerresponse[1]) { return true; } 
          } else 
          {
          // Legacy protocol: the reply must be two bytes. The first packs EXTENSION_TYPE into the
          // top three bits and BOOTLOADER_READY into the low bits, and the second byte must be 1.
          if (ret.Length == 2 && ret[0] == (byte)(BleMessages.EXTENSION_TYPE << 5 | BleMessages.BOOTLOADER_READY) && ret[1] == 1) { return true; }
          }
          m_log.Error (LOG_SENDER, "Error : incorrect response from GetNextCommandAsync: " + ret.ByteArrayToHexString ());
          return false;

		}
		else
		{
		  return false;
		}    
      }
      catch( Exception e)
      {
        // A link loss counts as a failed record, so RunAsync restarts the sequence instead of
        // treating it as fatal.
        if(m_readerConnector.IsLinkLossException(e))
        {
          // LinkLossException
          return false;
        }
        else
        {
          m_log.Exception (LOG_SENDER, e);
          throw e;
        }
      }
    }

    /// <summary>
    /// Raised after the base class handles the matching step, with null event arguments.
    /// </summary>
    public event EventHandler RequirePowerCycle;
    public event EventHandler PerfomedPowerCycle;
    /// <summary>
    /// Chains to the base implementation first, then notifies subscribers that the reader needs a
    /// power cycle.
    /// </summary>
    protected override void IndicateRequirePowerCycle ()
    {
      base.IndicateRequirePowerCycle ();
      RequirePowerCycle?.Invoke (this, null);
    }

    protected override void HideRequirePowerCycle ()
    {
      base.HideRequirePowerCycle ();
      PerfomedPowerCycle?.Invoke (this, null);
    }

    public event EventHandler PresentDeviceToReader;
    public event EventHandler DevicePresentedToReader;
    /// <summary>
    /// The NFC presentation request and its confirmation are forwarded to subscribers the same way,
    /// after the base class runs.
    /// </summary>
    protected override void RequestNFCDevicePresentationToReader ()
    {
      base.RequestNFCDevicePresentationToReader ();
      PresentDeviceToReader?.Invoke (this, null);
    }

    protected override void NFCDevicePresentedToReader ()
    {
      base.NFCDevicePresentedToReader ();
      DevicePresentedToReader?.Invoke (this, null);
    }

    /// <summary>
    /// Wraps raw reply bytes in a fixed six-byte header and two nested length-prefixed tags,
    /// converts the result to hex and decodes it as a Payload. Each length is a single byte, so
    /// rxData.Count + 4 must fit in one byte, which allows at most 251 reply bytes.
    /// </summary>
    private QuaroFen.Asn1.Messaging.Artemis.Payload utilByteListToPayload(List<Byte> rxData)
    {
      List<byte> newdata = new List<byte>();
      newdata.Add(45 /*Destination*/);
      newdata.Add(0x0A /* Source */);
      newdata.Add(0 /* DLL-SequenceCounter */);
      newdata.Add(0 /* CommunicationId*/);
      newdata.Add(0 /* DataPayloadClass */);
      newdata.Add(0 /* Status */);

      // The outer length covers the inner tag's four header bytes plus the data. A 4-byte reply
      // gives an outer length of 8 and an inner length of 4.
      newdata.Add(0xBd/*constant*/);
      newdata.Add(0x81 /*Length*/);
      newdata.Add((byte)(0x04 + rxData.Count));
      
      newdata.Add(0xBF/*constant*/);
      newdata.Add((byte)0x21/*constant*/);
      newdata.Add(0x81 /*Length*/);
      newdata.Add((byte)rxData.Count);

      for (int i = 0; i < rxData.Count; i++)
      {
        newdata.Add(rxData[i]);
      }
      
      // The decoder takes a hex string, so the assembled bytes are converted before decoding.
      string newrxdata = newdata.ToArray().ByteArrayToHexString();
      return MessageBuilder.Create().Decode<QuaroFen.Asn1.Messaging.Artemis.Payload>(newrxdata);
    }

    /// <summary>
    /// Builds a write frame: A0 82, a two-byte outer length, 80 04 with a four-byte start address,
    /// 81 82 with a two-byte data length, then the data. The outer length is written as data length
    /// + 10. For example, a 1024-byte chunk gives 1034 outer and 1024 inner.
    /// </summary>
    private byte[] createWriteCommand(string chunk, int startAddress)
    {
        m_log.Info("Start Address : ", startAddress.ToString());
        List<byte> record = new List<byte>();
        // The chunk arrives as hex text, so its byte count is half the string length. For example,
        // 2048 hex characters give a 1024-byte chunk.
        ushort chunklen = (ushort)(chunk.Length / 2);
		byte[] chunklen_bytes = new byte[2];
        byte[] address = new byte[4];
        record.Add(0xA0);
        record.Add(0x82);
        // The same two-byte buffer is reused for the inner length. That is safe only because the
        // outer length is added to the list before the buffer is overwritten.
        Util.SetUInt16(chunklen_bytes, 0, (ushort)(chunklen + 10));
        record.AddRange(chunklen_bytes);
        record.Add(0x80);
        record.Add(0x04);
        Util.SetUInt32(address, 0, (uint)startAddress);
        record.AddRange(address);
        record.Add(0x81);
        record.Add(0x82);
        Util.SetUInt16(chunklen_bytes, 0, (ushort)(chunklen));
        record.AddRange(chunklen_bytes);
		record.AddRange(chunk.HexStringToByteArray());
        return record.ToArray();
    }

    /// <summary>
    /// Sends a query fragment and decodes the reply as an upgrade response carrying the next flash
    /// address to write. Returns 0 when the reply has any other shape or a link loss occurs.
    /// RunAsync treats 0 as starting from the first record.
    /// </summary>
    protected async Task<UInt32> UpgradeGetNextAvailableAddress(byte[] fragment)
    {

      m_log.Print("NordicAccessService ", "checkGetNextAvailableAddress " + fragment.ByteArrayToHexString());
      IBluetoothLEChannel blechannel = m_readerConnector.DeviceContext.CommunicationChannel as IBluetoothLEChannel;

      // If SendDataAsync reports failure, this one zero byte is what gets decoded, which normally
      // leads to a return value of 0.
      byte[] response = new byte[1] {0x00};
      UInt32 address = 0x0;
      try
      {
        m_log.Debug (LOG_SENDER, "Sending BLE fragment ({0}) ", fragment.ByteArrayToHexString());
        if (await blechannel.SendDataAsync(fragment))
        {
              response = await blechannel.GetNextCommandAsync();
        }

        List<byte> rxData = new List<byte>(response);  
        QuaroFen.Asn1.Messaging.Artemis.Payload receivedPayload = utilByteListToPayload(rxData);

        //Get the response from the query structure of the A0 53 message.
        if(receivedPayload.isResponseSelected() && receivedPayload.Response.isUpgradeResponseSelected() && receivedPayload.Response.UpgradeResponse.isUpgradeResponseGetNextAvailableAddressSelected() )
        {
          // Reached only when the payload is a response, of the upgrade kind, holding the
          // get-next-available-address choice. Every other shape leaves the address at 0.
          address = receivedPayload.Response.UpgradeResponse.UpgradeResponseGetNextAvailableAddress.GetUInt32(false);
        }
        else
        {
          address = 0x0;
        }      
      }
      catch( Exception e)
      {
        // A link loss returns whatever address was already decoded, which is 0 unless decoding had
        // finished. Any other exception is logged and rethrown.
        if(m_readerConnector.IsLinkLossException(e))
        {
          m_log.Print("NordicAccessService ","IsLinkLossException return false");
          return address;
        }
        else
        {
          m_log.Exception (LOG_SENDER, e);
          throw e;
        }
      }
      return address;
    }

    /// <summary>
    /// Runs the whole upgrade and maps the outcome to a ProcessNavigation value. Each continue
    /// restarts the full sequence from the connection step. Link-loss exceptions also restart it,
    /// cancellation propagates, and any other exception ends the loop with FatalError.
    /// </summary>
    public async Task<ProcessNavigation> RunAsync (bool allowIdenticalUpgrade, IProgress<GenericProgress> progress, CancellationToken token = default (CancellationToken))
    {
      GenericProgress gp = new GenericProgress ();

      bool fatalError;
      uint availableaddress = 0;

      // fatalError is cleared at the top of each pass, so only the generic catch block can end the
      // loop without a return.
      do
      {
        fatalError = false;

        try
        {
          gp.IsDeterministic = false;
          gp.MainTitle = AppResources.Connecting;
          gp.MoreInformation = string.Empty;
          progress?.Report (gp); // Initial report
          // Blocks until the reader answers the upgrade request. Any answer other than
          // ReadyForNordicAccessOperation takes the cancel branch at the bottom.
          NordicAccessService.SelectedOperation selectedOperation = await this.WaitForSelectionNordicFirmwareUpgradeAsync (allowIdenticalUpgrade,token);
          m_log.Info (LOG_SENDER, "selectedOperation: " + selectedOperation, null);
          if (selectedOperation == NordicAccessService.SelectedOperation.ReadyForNordicAccessOperation)
          {
            // Selected before upgrade mode is opened. On RevFStingray NRF52 boards the choice
            // depends on the core version read from the connected reader.
            List < byte[] > FirmwareRecords = this.SelectNordicFirmware ();
            if (m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF51) //1
            {
               m_log.Info (LOG_SENDER, "Upgrading Nordic RF51 from " + m_currentReaderInfo.FirmwareInfo.BluetoothSmart 
                 + " to " + NRF51FirmwareInfo.FirmwareVersion, null);
            } else if (m_currentReaderInfo.HardwareInfo.BLECPUType == QuaroFen.Asn1.Messaging.Artemis.BLEFrontEndCPUType.EnumType.NRF52) //2
            {
               m_log.Info (LOG_SENDER, "Upgrading Nordic RF52 from " + m_currentReaderInfo.FirmwareInfo.Core.Version 
                 + " to " + NRF52CoreGeckoKeypadFirmwareInfo_RevFStingray.FirmwareVersion, null);
            }
            // A fixed 1.5-second pause before upgrade mode is opened.
            await Task.Delay(1500);
            //** If board rev is rev 8, we are using a NRF52840 and Soc and can do a RF update without a reader update //
            if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFStingray)
            {
              //** Open NRF Update with New Ble Protocol and get Crc and available address on flash. */
              if(!await Switch_To_Ble_FW_Update_protocol())
              {
                m_log.Error(LOG_SENDER, "Error when opening the Nordic fw upgrade mode.");
                continue;
              }
            
              // A nonzero address skips the flash-init command below. The application loop then
              // starts at the record derived from that address.
              availableaddress = await UpgradeGetNextAvailableAddress(BleMessages.GET_NEXT_AVAILABLE_ADDRESS);

              // Flash-init access is opened only when no address was reported. If that also fails,
              // the pass restarts.
              if (availableaddress == 0 && !await OpenNordicFirmwareInitFlashAccess())
              {
                m_log.Error(LOG_SENDER, "Error when opening the Nordic fw upgrade mode.");
                continue;
              }
            }
            else
            {
              // Boards other than RevFStingray use the legacy open command and always write the
              // full record sets.
              if (!await OpenNordicFirmwareAccess())
              {
                m_log.Error(LOG_SENDER, "Error when opening the Nordic fw upgrade mode.");
                continue;
              }
            }
            
            gp.IsDeterministic = true;
            gp.MainTitle = AppResources.PerformingFirmwareUpgrade;
            long transferStartTime = Environment.TickCount;
            long transferedBytes = 0;
            // Set only in the RevFStingray branch, where it holds the first application record
            // index derived from the reported address.
            long iBootloaderRecord = 0;

            int remainingNumberOfBootloaderBytesToTransfer;
            bool recordFailed = false;

            //**Write Nordic bootloaders on RF51/Rev6/Rev7 */
            if(m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevF ||
            m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFEureka)
            {
              gp.MainTitle = AppResources.PerformingBootloaderUpdate;
              remainingNumberOfBootloaderBytesToTransfer = 0;

              // The first loop only totals the bootloader bytes, so the progress text can show how
              // much remains.
              for (int i = 0; i < this.FirmwareBootloaderRecords.Count; i++)
              {
                byte[] firmwarerecord = this.FirmwareBootloaderRecords[i];
                remainingNumberOfBootloaderBytesToTransfer += firmwarerecord.Length;
              }

              for (int i = 0; i < this.FirmwareBootloaderRecords.Count; i++)
              {
                this.m_log.Info (LOG_SENDER, "Process record: " + (i + 1)  + " of " + this.FirmwareBootloaderRecords.Count + " [E:" + this.m_errorCount + "]", null);
                // Integer percentage of records started. For example, with 4 records the first
                // shows 25 and the last 100.
                gp.PercentComplete = (i + 1) * 100 / this.FirmwareBootloaderRecords.Count;
                gp.MoreInformation = ProgressInfoUtils.ComputeProgressInformationString (transferStartTime, transferedBytes, remainingNumberOfBootloaderBytesToTransfer, i, this.FirmwareBootloaderRecords.Count);
                progress?.Report (gp);
                // Bootloader records are sent as stored and acknowledged with the legacy two-byte
                // reply.
                bool result = await this.ExecuteFirmwareRecord (this.FirmwareBootloaderRecords [i], false);
                if (!result)
                {
                   this.m_errorCount++;
                  m_log.Print("NordicUpgradeService ", "Error while processing record: " + (i + 1) + " of " + this.FirmwareBootloaderRecords.Count);
                  LogProgressInfo("Error while processing record: " + (i + 1) + " of " + this.FirmwareBootloaderRecords.Count);
                  recordFailed = true;
                  break;
                }
                transferedBytes += this.FirmwareBootloaderRecords [i].Length;
                remainingNumberOfBootloaderBytesToTransfer -= this.FirmwareBootloaderRecords [i].Length;
              }
            }
            // A failed bootloader record restarts the whole sequence, including the bootloader
            // phase.
            if (recordFailed)
            {
              continue;
            }

            //**RF51 and RF52 with other boardrevs are updated, once bootloader is up and running, must reconnect Ble Peripheral completely. */
            //**Nordic active bootloader indicates to legacy Blemanager to complete/disconnect Ble peripheral which in return notifies reader */ 
            //**its time to reconnect with new RF FW already updated in block1 */
            await m_readerConnector.EstablishConnection ();
            //** Write Application FW  */
            gp.MainTitle = AppResources.PerformingFirmwareUpgrade;
            // Sums all application bytes, even for a resumed RevFStingray transfer, so the
            // remaining-bytes figure still includes the records that are skipped.
            int remainingNumberOfBytesToTransfer = 0;
            for (int i = 0; i < FirmwareRecords.Count; i++)
            {
              byte[] firmwarerecord = FirmwareRecords[i];
              remainingNumberOfBytesToTransfer += firmwarerecord.Length;
            }
            //* Write Running APP FW with new Nordic Ble APP Protocol*/*
            if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFStingray)
            {
              if (availableaddress == 0)
              {
                iBootloaderRecord = 0;
              } else
              {
                // Turns the reported address into the next record index. For example, address 2096
                // gives (2096 − 48) / 1024 + 1 = 3, so records 0 to 2 are skipped and writing
                // starts at record 3.
                iBootloaderRecord = (availableaddress - 48)/1024 + 1;
              }

              // transferedBytes is both the flash address for the next write and the transferred
              // figure in the progress text. It starts at the reported address and grows by each
              // record's length.
              transferedBytes = availableaddress;
              remainingNumberOfBootloaderBytesToTransfer = (int) iBootloaderRecord;
              // In both application loops this variable holds the index of the next record, not a
              // byte count.
              while (remainingNumberOfBootloaderBytesToTransfer < FirmwareRecords.Count)
              {
                this.m_log.Info (LOG_SENDER, "Process record: " + (remainingNumberOfBootloaderBytesToTransfer + 1)  + " of " + FirmwareRecords.Count + " [E:" + this.m_errorCount + "]", null);
                gp.PercentComplete = (remainingNumberOfBootloaderBytesToTransfer + 1) * 100 / FirmwareRecords.Count;
                gp.MoreInformation = ProgressInfoUtils.ComputeProgressInformationString (transferStartTime, transferedBytes, remainingNumberOfBytesToTransfer, remainingNumberOfBootloaderBytesToTransfer, FirmwareRecords.Count);
                progress?.Report (gp);

                // Each record is re-wrapped as a write command carrying its target address, and is
                // acknowledged with the four-byte new-protocol reply.
                byte[] commandrecord = createWriteCommand (FirmwareRecords[remainingNumberOfBootloaderBytesToTransfer].ByteArrayToHexString(), (int)transferedBytes);
                bool result = await this.ExecuteFirmwareRecord (commandrecord, true);

                if (!result)
                {
                  this.m_errorCount++;
                  m_log.Print("NordicUpgradeService ", "Error while processing record: " + (remainingNumberOfBootloaderBytesToTransfer + 1) + " of " + FirmwareRecords.Count);
                  LogProgressInfo("Error while processing record: " + (remainingNumberOfBootloaderBytesToTransfer + 1) + " of " + FirmwareRecords.Count);
                  recordFailed = true;
                  break;
                }
                transferedBytes += FirmwareRecords [remainingNumberOfBootloaderBytesToTransfer].Length;
                remainingNumberOfBytesToTransfer -= FirmwareRecords [remainingNumberOfBootloaderBytesToTransfer].Length;
                remainingNumberOfBootloaderBytesToTransfer++;
              }
            } else
            {
              // Other boards always send every application record from index 0, unwrapped, with
              // the legacy acknowledgement.
              remainingNumberOfBootloaderBytesToTransfer = 0;
              while (remainingNumberOfBootloaderBytesToTransfer < FirmwareRecords.Count)
              {
                this.m_log.Info (LOG_SENDER, "Process record: " + (remainingNumberOfBootloaderBytesToTransfer + 1)  + " of " + FirmwareRecords.Count + " [E:" + this.m_errorCount + "]", null);
                gp.PercentComplete = (remainingNumberOfBootloaderBytesToTransfer + 1) * 100 / FirmwareRecords.Count;
                gp.MoreInformation = ProgressInfoUtils.ComputeProgressInformationString (transferStartTime, transferedBytes, remainingNumberOfBytesToTransfer, remainingNumberOfBootloaderBytesToTransfer, FirmwareRecords.Count);
                progress?.Report (gp);
                bool result = await this.ExecuteFirmwareRecord (FirmwareRecords [remainingNumberOfBootloaderBytesToTransfer], false);
                if (!result)
                {
                  this.m_errorCount++;
                  m_log.Print("NordicUpgradeService ", "Error while processing record: " + (remainingNumberOfBootloaderBytesToTransfer + 1) + " of " + FirmwareRecords.Count);
                  LogProgressInfo("Error while processing record: " + (remainingNumberOfBootloaderBytesToTransfer + 1) + " of " + FirmwareRecords.Count);
                  recordFailed = true;
                  break;
                }
                transferedBytes += FirmwareRecords [remainingNumberOfBootloaderBytesToTransfer].Length;
                remainingNumberOfBytesToTransfer -= FirmwareRecords [remainingNumberOfBootloaderBytesToTransfer].Length;
                remainingNumberOfBootloaderBytesToTransfer++;
              }
            }
            // A failed application record restarts the whole sequence. On RevFStingray the restart
            // can skip records again if the reader reports a nonzero address.
            if (recordFailed)
            {
              continue;
            }
            //* Write Running APP FW with new Nordic Ble APP Protocol*/*
            if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFStingray)
            {
              // RevFStingray boards finish by starting the upgrade through
              // BeginNordicFirmwareUpgrade. Other boards close upgrade access instead, and either
              // failure restarts the sequence.
              if (!await BeginNordicFirmwareUpgrade())
              {
                m_log.Print("NordicUpgradeService ", "CloseNordicFirmwareAccess Error when closing the Nordic fw upgrade mode.");
                m_log.Error(LOG_SENDER, "Error when closing the Nordic fw upgrade mode.");
                continue;
              }
            }
            else
            {
              m_log.Print("NordicUpgradeService ", "before CloseNordicFirmwareAccess ");
              if(!await CloseNordicFirmwareAccess())
              {
                m_log.Print("NordicUpgradeService ", "CloseNordicFirmwareAccess Error when closing the Nordic fw upgrade mode.");
                m_log.Error(LOG_SENDER, "Error when closing the Nordic fw upgrade mode.");
                continue;
              }
            }
            m_log.Print("NordicUpgradeService ", "before DisconnectAsync ");
            m_log.Print("NordicUpgradeService ", "after DisconnectAsync ");
            // The link is released before the fixed wait, so the reader is left alone while it
            // finalizes the image.
            await m_readerConnector.ReleaseConnection (false);
            gp.IsDeterministic = false;
            gp.MainTitle = AppResources.FinalizingUpdatePleaseWait;
            gp.MoreInformation = string.Empty;
            progress?.Report (gp);

            m_log.Info (LOG_SENDER, "Image transfer : start", null);
            // Polls every millisecond until 35,000 ms have passed since this point. The loop has
            // no other exit and ignores the cancellation token.
            int startTime = Environment.TickCount;
            do
            {
              await Task.Delay(1);

              // 35 seconds timeout
              int compTimeout = 35000 - (Environment.TickCount - startTime);
              if (compTimeout <= 0) break;
              m_log.Print("NordicUpgradeService ", "Image transfer: wait " + compTimeout + " ms");
              m_log.Debug (LOG_SENDER, "Image transfer : wait " + compTimeout + " ms", null);
            } while (true);
            m_log.Print("NordicUpgradeService ", "Image transfer : complete");
            m_log.Info (LOG_SENDER, "Image transfer : complete", null);

            m_log.Info (LOG_SENDER, "Try to re-establish the connection", null);
            m_log.Print("NordicUpgradeService ", "Try to re-establish the connection");
            // RevFStingray boards reconnect and move on to inspection whatever the result of
            // EstablishConnection.
            if (m_readerConnector.DeviceContext.ReaderInfo.HardwareInfo.CoreBoardInfo.BoardRev.Value == QuaroFen.Asn1.Messaging.Artemis.CoreBoardRev.EnumType.RevFStingray)
            {
              await m_readerConnector.ReleaseConnection (false);
              await m_readerConnector.EstablishConnection ();
              return ProcessNavigation.PerformInspection;
            }
            else if (await m_readerConnector.EstablishConnection ())
            {
              // Other boards report Complete only if reconnection succeeds. If it fails, control
              // falls to the end of the loop body and the whole upgrade repeats.
              m_log.Print("NordicUpgradeService ", "Connection is back up");
              m_log.Info (LOG_SENDER, "Connection is back up", null);
              await m_readerConnector.ReleaseConnection (false);
              return ProcessNavigation.Complete;
            }
          }
          else
          {
            // Cancel the upgrade		
		    await m_readerConnector.SendResponse (Constants.ISO7816.RESPONSE_6A82);
            // The reader is answered with the 6A82 status response before the link is released and
            // NotApplicable is returned.
            await m_readerConnector.ReleaseConnection(false);
            return ProcessNavigation.NotApplicable;
          }
        }
        catch (OperationCanceledException)
        {
          // Cancellation is logged and rethrown, so it skips the retry loop and the final release
          // of the connection.
          this.m_log.Warning (LOG_SENDER, "Operation was cancelled !", null);
          throw;
        }
        catch (Exception e)
        {
          // Link-loss exceptions are swallowed, leaving fatalError false so the loop runs again.
          // Any other exception is logged and ends the loop.
          if(!m_readerConnector.IsLinkLossException(e))
          {
            m_log.Exception (LOG_SENDER, e);
            fatalError = true;
          }
        } // catch Exception
      } while (!fatalError);

      // Reached only after a non-link-loss exception. The connection is released before FatalError
      // is returned.
      await m_readerConnector.ReleaseConnection (false);
      return ProcessNavigation.FatalError;
    } // RunAsync
  } // class
} // namespace
