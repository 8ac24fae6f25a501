/*
 * Drives an external flash chip on a smart module through an Artemis reader. Each operation builds
 * a SideCar external-flash command payload, sends it to the smart-module command node at the
 * reader's current module I2C address, and checks the reply. The constructor queries the chip's
 * info once and caches it in _info, which EraseAll and Erase use for their sizes. If that query
 * fails for any reason, a zeroed info with type None is cached instead, so erase calls then throw
 * without sending a command. Write and Erase expect an ACK reply, while Read expects an
 * external-flash response carrying the data.
 */
using System;

using QuaroFen.Asn1.Messaging.Artemis;


using QuaroFen.Smartcard.Reader.Artemis;

namespace QuaroFen.SmartModule.ExternalFlash
{
    public class SmartModuleExternalFlash
    {
        /// <summary>
        /// Device info cached by GetInfo and read by EraseAll and Erase; Info returns it without
        /// querying the device again.
        /// </summary>
        private ExternalFlashResponseGetInfo _info;
        private ArtemisReader _reader;

        public SmartModuleExternalFlash(ArtemisReader reader)
        {
            _reader = reader;
            // GetInfo already assigns _info itself, so this assignment stores the same object it
            // returns.
            _info = GetInfo(reader);
        }

        public ExternalFlashResponseGetInfo Info
        {
            get { return _info; }
        }

        public void Write(int address, byte[] data)
        {

            // The module address is read from the reader on every call, so a change made on the
            // reader applies to the next command.
            ModuleI2CAddress.EnumType module = _reader.ModuleI2C;

            Payload commandPayload = new Payload();

            commandPayload.SideCarCommand = new SideCarCommand();
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand = new ExternalFlashCommand();
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashWrite = new ExternalFlashWrite();
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashWrite.Address = address;
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashWrite.Data = data;

            Payload response = _reader.GetResponse(NodeID.EnumType.AlienLabSmartModuleCommandNib, commandPayload, module);

            // Any reply other than a SideCar ACK, including a well-formed error response, throws;
            // the write is not retried.
            if (!(response.isResponseSelected() && response.Response.isSideCarResponseSelected() && response.Response.SideCarResponse.isSideCarResponseACKSelected()))
                throw new Exception("did not recieve sidecar ack");
        }


        /// <summary>
        /// Uses the reader passed in rather than _reader, and overwrites _info as a side effect, so
        /// calling it later also refreshes the sizes that Erase and EraseAll rely on.
        /// </summary>
        public ExternalFlashResponseGetInfo GetInfo(ArtemisReader reader)
        {
            try
            {
                ModuleI2CAddress.EnumType module = reader.ModuleI2C;

                Payload commandPayload = new Payload();

                commandPayload.SideCarCommand = new SideCarCommand();
                commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand = new ExternalFlashCommand();
                commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashGetInfo = new NoArgument();

                Payload response = reader.GetResponse(NodeID.EnumType.AlienLabSmartModuleCommandNib, commandPayload, module);

                _info = response.Response.SideCarResponse.SideCarExternalFlashResponse.ExternalFlashResponseGetInfo;
            }
            catch
            {
                // Any exception, including a null part in the reply chain, ends up here; callers
                // can detect the failure from a MemorySize of 0 or a Type of None.
                _info = new ExternalFlashResponseGetInfo()
                {
                    Id = new byte[0],
                    MemorySize = 0,
                    MinErasableSectionSize = 0,
                    MinWritableSectionSize = 0,
                    Type = new ExternalFlashType() { Value = ExternalFlashType.EnumType.None },
                };
            }

            return _info;

        }

        public void EraseAll()
        {
            // Integer division gives the section count, and subtracting one gives the last section
            // index: 1048576 / 4096 = 256 sections, so Erase(0, 255). With the zeroed fallback
            // info, this division throws DivideByZeroException before Erase's own checks run.
            int maxSection = (_info.MemorySize / _info.MinErasableSectionSize) - 1;

            Erase(0, maxSection);
        }

        public void Erase(int minSection, int maxSection)
        {
            ModuleI2CAddress.EnumType module = _reader.ModuleI2C;

            // These guards reject the fallback info from a failed GetInfo; they do not check
            // minSection or maxSection against the chip's size.
            if (_info.MemorySize == 0) throw new Exception("flash MemorySize is 0");
            if (_info.MinErasableSectionSize == 0) throw new Exception("flash MinErasableSectionSize is 0");

            Payload commandPayload = new Payload();

            commandPayload.SideCarCommand = new SideCarCommand();
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand = new ExternalFlashCommand();
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashErase = new ExternalFlashErase();
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashErase.MinSection = minSection;
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashErase.MaxSection = maxSection;

            Payload response = _reader.GetResponse(NodeID.EnumType.AlienLabSmartModuleCommandNib, commandPayload, module);

            if (!(response.isResponseSelected() && response.Response.isSideCarResponseSelected() && response.Response.SideCarResponse.isSideCarResponseACKSelected()))
                throw new Exception("did not recieve sidecar ack");
        }

        public byte[] Read(int address, int length)
        {
            ModuleI2CAddress.EnumType module = _reader.ModuleI2C;

            Payload commandPayload = new Payload();

            commandPayload.SideCarCommand = new SideCarCommand();
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand = new ExternalFlashCommand();
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashRead = new ExternalFlashRead();
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashRead.Address = address;
            commandPayload.SideCarCommand.SideCarCommandExternalFlashCommand.ExternalFlashRead.Length = length;

            Payload response = _reader.GetResponse(NodeID.EnumType.AlienLabSmartModuleCommandNib, commandPayload, module);

            // Unlike Write and Erase, success here is an external-flash response rather than an
            // ACK, and the returned data length is not compared with the requested length.
            if (!(response.isResponseSelected() && response.Response.isSideCarResponseSelected() && response.Response.SideCarResponse.isSideCarExternalFlashResponseSelected()))
                throw new Exception("did not recieve sidecar ack");

            return response.Response.SideCarResponse.SideCarExternalFlashResponse.ExternalFlashResponsRead.Data;
        }
    }
}
