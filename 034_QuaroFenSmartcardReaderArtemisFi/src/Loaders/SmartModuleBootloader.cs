/*
 * Flashes firmware, held as a list of hex-string records, onto a smart module behind an
 * ArtemisReader. A file is read into records with the last one padded to a multiple of 32
 * characters; DoBootload then reads the module's external flash info and, when its type is None,
 * sends the records as I2C BLE module commands, otherwise erases the external flash and writes the
 * records to consecutive addresses. The constructor raises the reader's timeout to 30 seconds and
 * Dispose restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.Asn1;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.FileReaders;
using QuaroFen.Smartcard.Reader;
using QuaroFen.Smartcard;
using QuaroFen.SmartModule.ExternalFlash;
using log4net;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware.Loaders
{
    /// <summary>
    /// To SmartModule Bootloader class
    /// </summary>
    public class SmartModuleBootloader : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Properties

        private ArtemisReader reader;
        private ModuleI2CAddress.EnumType m_moduleI2CAddress;
        #region events
        public event EventHandler<ProgressEventArgs> ProgressChanged;
        #endregion

        #endregion


        #region Constructors


        public SmartModuleBootloader(ArtemisReader reader, ModuleI2CAddress.EnumType moduleI2CAddress)
        {
            this.reader = reader;
            m_moduleI2CAddress = moduleI2CAddress;
            // The raised timeout covers every later request on this reader until Dispose calls
            // ResetTimeOut.
            this.reader.TimeOut = 30 * 1000;
        }

        #endregion


        #region SmartModuleBootloader methods

        /// <summary> Load the firmware file and flash it onto the smart module.
        /// </summary>
        /// <param name="firmwareFile">file to load
        /// </param>
        public void DoBootload(System.String firmwareFile)
        {


            DoBootload(this.ReadFirmwareFile((firmwareFile)));
        }

        public void DoBootload(List<string> firmware)
        {
            SmartModuleExternalFlash flash = new SmartModuleExternalFlash(this.reader);

            // A flash type of None routes records over I2C to the SideCar target; any other type
            // uses the erase-and-write path.
            if (flash.Info.Type.Value == QuaroFen.Asn1.Messaging.Artemis.ExternalFlashType.EnumType.None)
            {
                DoBootloadDirectI2c(firmware, Target.SideCar);
            }
            else
            {
                DoBootloadExtFlash(firmware, flash);
            }
        }


        public void DoNordicBootload(List<string> firmware)
        {
            DoBootloadDirectI2c(firmware, Target.BtSmart);
        }


        /// <summary>
        /// To SmartModule Bootloader class: bootload through 8051-SC
        /// </summary>
        protected void DoBootloadDirectI2c(List<string> firmware, Target target)
        {
            int recordIndex = 0;
            Payload payload = new Payload();

            payload.BleModuleCommand = new BLEModuleCommand();
            payload.BleModuleCommand.BleModuleCommandInitWrite = new NoArgument();

            // The init write must be acknowledged before any data record; any other response
            // throws with that response attached.
            var response = this.reader.GetResponse(NodeID.EnumType.ModuleI2cNode, payload, ModuleI2CAddress.EnumType.Secure);
            if (!response.isResponseSelected() || !response.Response.isBleModuleResponseSelected() ||
                !response.Response.BleModuleResponse.isBleModuleResponseInitWriteSelected())
            {
                throw new ArtemisMessageException(response);
            }
            
            // Pads the last record with F characters to the first record's length, e.g. first 256
            // characters and last 100 gives 156 F's; a longer last record stays as is. The
            // caller's list is changed in place, and an empty list throws here after the init
            // write was sent.
            var padded = firmware[0].Length;
            if (firmware[firmware.Count-1].Length != padded)
            {
                firmware[firmware.Count - 1] = firmware[firmware.Count - 1].PadRight(padded, 'F');
            }

            foreach (string record in firmware)
            {
                payload = new Payload();
                payload.BleModuleCommand = new BLEModuleCommand();
                // BtSmart gets plain write-data commands, SideCar the reduced-checks variant.
                switch (target)
                {
                    case Target.BtSmart:
                        payload.BleModuleCommand.BleModuleCommandWriteData = Util.HexStringToByteArray(record);
                        break;
                    case Target.SideCar:
                        payload.BleModuleCommand.BleModuleCommandWriteDataReducedChecks = Util.HexStringToByteArray(record);
                        break;
                }
           
                response = this.reader.GetResponse(NodeID.EnumType.ModuleI2cNode, payload, ModuleI2CAddress.EnumType.Secure);

                // Only the unsupported-bootload error gets its own message; other error responses
                // fail the check below and throw with the response.
                if (response.isErrorResponseSelected())
                {
                    if (response.ErrorResponse.ErrorCode.Value == ErrorCode.EnumType.NordicNotSupportingModuleBootload)
                        throw new ArtemisMessageException("BLE Nordic firmware does not support module bootload!");
                }

                if (!response.isResponseSelected() || !response.Response.isBleModuleResponseSelected() ||
                    !response.Response.BleModuleResponse.isBleModuleResponseNordicWriteSelected())
                {
                    throw new ArtemisMessageException(response);
                }


                // Reported before recordIndex is incremented, so with n records the first reports
                // 0 and the last (n-1)*100/n; 100 follows after the loop.
                if (ProgressChanged != null)
                    ProgressChanged(this, new ProgressEventArgs((100 * recordIndex) / firmware.Count));


                recordIndex++;
            }

            // Only BtSmart is finalized and then asked to check for the image; both steps expect a
            // finalize-write response.
            if (target == Target.BtSmart)
            {
                 
                payload = new Payload();
                payload.BleModuleCommand = new BLEModuleCommand();
                payload.BleModuleCommand.BleModuleCommandFinalizeWrite = new NoArgument();

                response = this.reader.GetResponse(NodeID.EnumType.ModuleI2cNode, payload, ModuleI2CAddress.EnumType.Secure);

                if (!response.isResponseSelected() || !response.Response.isBleModuleResponseSelected() ||
                    !response.Response.BleModuleResponse.isBleModuleResponseFinalizeWriteSelected())
                {
                    throw new ArtemisMessageException(response);
                }

                payload = new Payload();
                payload.BleModuleCommand = new BLEModuleCommand();
                payload.BleModuleCommand.BleModuleCommandCheckForImage = new NoArgument();

                response = this.reader.GetResponse(NodeID.EnumType.ModuleI2cNode, payload, ModuleI2CAddress.EnumType.Secure);

                if (!response.isResponseSelected() || !response.Response.isBleModuleResponseSelected() ||
                    !response.Response.BleModuleResponse.isBleModuleResponseFinalizeWriteSelected())
                {
                    throw new ArtemisMessageException(response);
                }

            }

            if(ProgressChanged != null)
                ProgressChanged(this, new ProgressEventArgs(100));
        }

        /// <summary>
        /// SmartModule Bootloader class: bootload firmware through the external flash
        /// </summary>
        /// <param name="firmware"></param>
        /// <param name="extFlash"></param>
        protected void DoBootloadExtFlash(List<string> firmware, SmartModuleExternalFlash extFlash)
        {
            int flashAddress = 0;
            extFlash.EraseAll();

            // flash must be written in multiples of the min writeable section (size in bytes)
            // last record of firmware file will be incomplete - "pad" it with FF's
            for (int i = 0; i < firmware.Count; i++ )
            {
                string record = firmware[i];
                // A record whose hex length is not a multiple of twice MinWritableSectionSize (two
                // characters per byte) is padded with F characters, giving 0xFF bytes, to the
                // length Util.RoundUpN returns.
                if(record.Length % (extFlash.Info.MinWritableSectionSize*2) >0) // 2 hex characters per byte
                {
                    int padded = Util.RoundUpN(extFlash.Info.MinWritableSectionSize*2,record.Length);
                    record =  record.PadRight(padded, 'F');
                }                
                extFlash.Write(flashAddress, record.HexToBytes());    
                // Advances by the unpadded byte count, e.g. a 512-character record moves the
                // address 256 bytes, so padding never shifts where later records go.
                flashAddress += firmware[i].Length/2; // 2 hex characters per byte
              
                // Dividing by Count-1 makes the last record report exactly 100; no separate
                // closing event follows.
                if (ProgressChanged != null) 
                    ProgressChanged(this, new ProgressEventArgs((100 * i) / (firmware.Count - 1)));
            }
        }


        public void Dispose()
        {
            // Only the timeout is restored; the reader itself is not disposed here.
            if (this.reader != null)
                this.reader.ResetTimeOut();
        }

        /// <summary> Read a firmware file for download into the SSC
        /// 
        /// </summary>
        /// <param name="firmwareFile">filename 
        /// </param>
        /// <returns> list of records that make-up whole file
        /// </returns>  
        public List<string> ReadFirmwareFile(string firmwareFile)
        {
            var data = new GenericFileReader();
            data.RecordSize = 256;
            data.Load(firmwareFile);

            //need 16byte multiple                
            var fixup = data.Records[data.Records.Count - 1];
            // Pads the last record with F characters up to the next multiple of 32 characters (16
            // bytes): a 50-character record gets 14 F's and becomes 64.
            if (fixup.Length % 32 > 0)
            {
                data.Records[data.Records.Count - 1] = fixup.PadRight(fixup.Length + (32 - (fixup.Length % 32)), 'F');
            }

            return data.Records;
        }


        #endregion

    }
}
