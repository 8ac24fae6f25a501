// Part of the stand-in for a card reader (a device): its nodes (SAM, core, HW I/O, LF and keypad
// front ends, the modules on its I2C bus and the SAM's interpreter) answering the routed BER
// Payload requests the phone sends, from the reader's state. A request for a node or module the
// reader does not have is answered with an ErrorResponse.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using org.bn;
using org.bn.coders;
using QuaroFen;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace Reader
{
    /// <summary>What a request asks the reader to do besides answering.</summary>
    internal class NodeEffects
    {
        /// <summary>Duration of the beep pattern started, or zero.</summary>
        public TimeSpan Beep;
        public bool CoreReset;
        /// <summary>Delay of a scheduled reset; negative for none.</summary>
        public int DelayedResetMilliseconds = -1;
    }

    internal class ReaderNodes
    {
        private readonly ReaderSettings m_settings;
        private readonly ConfigurationStore m_store;
        private readonly InterpreterLoader m_loader;

        public ReaderNodes(ReaderSettings settings, ConfigurationStore store)
        {
            m_settings = settings;
            m_store = store;
            m_loader = new InterpreterLoader(settings.Interpreter);
        }

        /// <summary>The SAM serial number.</summary>
        public byte[] SerialNumber => Util.HexStringToByteArray(m_settings.Sam.SerialNumber);

        /// <summary>Contents of the SAM's SamVersionInfo (the SEQUENCE's value).</summary>
        public byte[] SamVersionInfoContents()
        {
            var info = new SamVersionInfo();
            info.SamCPUType = new SamCPUType();
            info.SamCPUType.Value = (SamCPUType.EnumType)m_settings.Sam.CpuType;
            if (!string.IsNullOrEmpty(m_settings.Sam.FirmwareId))
                info.FirmwareId = Util.HexStringToByteArray(m_settings.Sam.FirmwareId);
            info.Version = Util.HexStringToByteArray(m_settings.Sam.Version);
            return Contents(info);
        }

        /// <summary>Answers one request; null when the request expects no answer content.</summary>
        public Payload Answer(Payload request, NodeEffects effects)
        {
            if (request.isSamCommandSelected())
                return AnswerSam(request.SamCommand);
            if (request.isCoreCommandSelected())
                return AnswerCore(request.CoreCommand, effects);
            if (request.isHwioCommandSelected())
                return AnswerHwIo(request.HwioCommand, effects);
            if (request.isSdrCommandSelected())
                return AnswerLf(request.SdrCommand);
            if (request.isKeypadCommandSelected())
                return AnswerKeypad(request.KeypadCommand);
            if (request.isI2cCommandSelected())
                return AnswerI2C(request.I2cCommand);
            return Error(ErrorCode.EnumType.ReqUnableToProcess);
        }

        private Payload AnswerSam(SAMCommand command)
        {
            if (command.isSamCommandGetVersionInfoSelected())
                return Sam(SamVersionInfoContents());
            if (command.isSamCommandGetSerialNumberSelected())
                return Sam(SerialNumber);
            if (command.isSamCommandProcessSNMPMessageSelected())
            {
                var answer = m_store.ProcessSnmpMessage(command.SamCommandProcessSNMPMessage);
                return answer == null ? Error(ErrorCode.EnumType.AuthenticationFailed) : Sam(answer);
            }
            if (command.isSamCommandGetItemKCVSelected())
            {
                var kcv = m_store.KeyCheckValue(command.SamCommandGetItemKCV);
                return kcv == null ? Error(ErrorCode.EnumType.RESPONSE_6A82FU) : Sam(kcv);
            }
            if (command.isSamCommandSuspendAutonomousModeSelected() || command.isSamCommandResumeAutonomousModeSelected())
                return Sam(new byte[0]);
            if (command.isSamCommandGetPersistentStoreInfoSelected())
            {
                var response = new SamResponse2();
                response.ResponsePersistentStoreInfo = new PersistentStoreInfo();
                return Respond(r => r.SamResponse2 = response);
            }
            if (command.isSamCommandInterpreterSelected())
                return AnswerInterpreter(command.SamCommandInterpreter);
            return Error(ErrorCode.EnumType.ReqUnableToProcess);
        }

        private Payload AnswerInterpreter(InterpreterCommand command)
        {
            var interpreter = m_settings.Interpreter;
            var assemblies = interpreter.Assemblies;
            var result = new InterpreterResponse();
            if (command.isGetPersistentMemoryInfoSelected())
            {
                var allocated = assemblies.Sum(a => a.Size);
                var info = new InterpreterPersistentMemoryInfo();
                info.TotalSlotNumber = interpreter.TotalSlots;
                info.AllocatedSlotNumber = assemblies.Count;
                info.TotalMem = interpreter.TotalMemory;
                info.AllocatedMem = allocated;
                info.LinearFreeMem = Math.Max(0, interpreter.TotalMemory - allocated);
                result.PersistentMemoryInfo = info;
            }
            else if (command.isGetSegmentInfoSelected())
            {
                // Segments are filled in order: one per resident assembly, the rest free.
                var segment = command.GetSegmentInfo;
                if (segment < 0 || segment >= interpreter.TotalSlots)
                    return Error(ErrorCode.EnumType.INTERPRETER_ERROR);
                var info = new InterpreterSegmentInfo();
                info.Type = segment < assemblies.Count ? 1 : 0;
                info.HiveCode = segment < assemblies.Count ? assemblies[segment].HiveCode : 0;
                result.SegmentInfo = info;
            }
            else if (command.isGetAssemblyInfoSelected())
            {
                var assembly = assemblies.FirstOrDefault(a => a.HiveCode == command.GetAssemblyInfo);
                if (assembly == null)
                    return Error(ErrorCode.EnumType.INTERPRETER_ERROR);
                var info = new InterpreterAssemblyInfo();
                info.Name = Encoding.ASCII.GetBytes(assembly.Name);
                info.Hivecode = assembly.HiveCode;
                info.Size = assembly.Size;
                info.Version = Util.HexStringToByteArray(assembly.Version);
                result.AssemblyInfo = info;
            }
            else
            {
                return m_loader.Answer(command) ?? Error(ErrorCode.EnumType.INTERPRETER_ERROR);
            }
            var response = new SamResponse2();
            response.ResponseInterpreter = result;
            return Respond(r => r.SamResponse2 = response);
        }

        private Payload AnswerCore(CoreCommand command, NodeEffects effects)
        {
            var core = m_settings.Core;
            if (command.isCoreCommandGetVersionInfoSelected())
            {
                var info = new CoreVersionInfo();
                info.BoardType = new CoreBoardType();
                info.BoardType.Value = Parse<CoreBoardType.EnumType>(core.BoardType);
                info.CoreCPUType = new CoreCPUType();
                info.CoreCPUType.Value = Parse<CoreCPUType.EnumType>(core.CpuType);
                if (!string.IsNullOrEmpty(core.FirmwareId))
                    info.FirmwareId = Util.HexStringToByteArray(core.FirmwareId);
                info.Version = Util.HexStringToByteArray(core.Version);
                return Core(Contents(info));
            }
            if (command.isCoreCommandGetBoardRevisionSelected())
            {
                if (string.IsNullOrEmpty(core.BoardRev))
                    return Error(ErrorCode.EnumType.ReqUnableToProcess);
                var info = new CoreBoardInfo();
                info.BoardRev = new CoreBoardRev();
                info.BoardRev.Value = Parse<CoreBoardRev.EnumType>(core.BoardRev);
                info.BoardType = new CoreBoardType();
                info.BoardType.Value = Parse<CoreBoardType.EnumType>(core.BoardType);
                return Core(Contents(info));
            }
            if (command.isCoreCommandResetSelected())
            {
                effects.CoreReset = true;
                return Core(new byte[0]);
            }
            if (command.isCoreCommandDelayedResetSelected())
            {
                effects.DelayedResetMilliseconds = (int)command.CoreCommandDelayedReset;
                return Core(new byte[0]);
            }
            return Error(ErrorCode.EnumType.ReqUnableToProcess);
        }

        private Payload AnswerHwIo(HwIoCommand command, NodeEffects effects)
        {
            if (command.isHwioCommandSetPatternControlSelected())
            {
                var control = command.HwioCommandSetPatternControl;
                if (!control.isHwioCommandBeepControlSelected())
                    return Error(ErrorCode.EnumType.ReqUnableToProcess);
                effects.Beep = TimeSpan.FromMilliseconds(100.0 * control.HwioCommandBeepControl.HwioTotalDurationTime100ms);
            }
            else if (!command.isHwioCommandSetIoRegistersSelected())
            {
                return Error(ErrorCode.EnumType.ReqUnableToProcess);
            }
            return Respond(r => r.HwioResponse = new HwioResponse());
        }

        private Payload AnswerLf(SdrCommand command)
        {
            if (string.IsNullOrEmpty(m_settings.LfVersion) || !command.isSdrCommandGetVersionSelected())
                return Error(ErrorCode.EnumType.ReqUnableToProcess);
            var response = new SdrResponse();
            response.SdrResponseGetVersion = Encoding.ASCII.GetBytes(m_settings.LfVersion);
            return Respond(r => r.SdrResponse = response);
        }

        private Payload AnswerKeypad(KeypadCommand command)
        {
            if (string.IsNullOrEmpty(m_settings.KeypadVersion) || !command.isKeypadCommandGetVersionSelected())
                return Error(ErrorCode.EnumType.ReqUnableToProcess);
            var response = new KeypadResponse();
            response.KeypadResponseVersion = new KeypadResponseVersion();
            response.KeypadResponseVersion.Value = Encoding.ASCII.GetBytes(m_settings.KeypadVersion);
            return Respond(r => r.KeypadResponse = response);
        }

        /// <summary>
        /// A command for a module on the I2C bus: the inner header's second byte names the target
        /// node, BusAddress its bus address. Only a module present at both answers.
        /// </summary>
        private Payload AnswerI2C(I2CCommand command)
        {
            var header = command.Header?.Value;
            var module = m_settings.Modules.FirstOrDefault(m =>
                header != null && header.Length > 1 &&
                MessageBuilder.GetEnumTag(Parse<NodeID.EnumType>(m.Node)) == header[1] &&
                MessageBuilder.GetEnumTag(Parse<ModuleI2CAddress.EnumType>(m.I2CAddress)) == command.BusAddress);
            var inner = command.Payload;
            if (module == null || inner == null)
                return Error(ErrorCode.EnumType.ReqUnableToProcess);

            if (inner.isSideCarCommandSelected())
            {
                var response = new SideCarResponse();
                response.SideCarResponseVersion = new SideCarResponseVersion();
                response.SideCarResponseVersion.Value = Util.HexStringToByteArray(module.Version);
                return Respond(r => r.SideCarResponse = response);
            }
            if (inner.isBleModuleCommandSelected())
                return AnswerBleModule(module, inner.BleModuleCommand);
            if (inner.isOsdpModuleCommandSelected())
                return Respond(r => r.OsdpModuleResponse = new OsdpModuleResponse());
            if (inner.isOemPingerCommandSelected())
                return Respond(r => r.OemPingerResponse = new OEMPingerResponse());
            if (inner.isUhfModuleCommandSelected())
                return Respond(r => r.UhfModuleResponse = new UHFModuleResponse());
            if (inner.isSoundModuleCommandSelected())
                return Respond(r => r.SoundModuleResponse = new SoundModuleResponse());
            if (inner.isI2cPeripheralRawCommandSelected())
                return Respond(r => r.I2cPeripheralRawResponse = new I2CPeripheralRawResponse());
            return Error(ErrorCode.EnumType.ReqUnableToProcess);
        }

        /// <summary>The BLE front end's version answer, or null without a BLE front end.</summary>
        public BLEModuleResponse BleModuleVersion()
        {
            var module = m_settings.Modules.FirstOrDefault(m =>
                Parse<NodeID.EnumType>(m.Node) == NodeID.EnumType.SecurityAndCommunication);
            if (module == null)
                return null;
            var response = new BLEModuleResponse();
            response.BleModuleResponseVersion2 = Version2(module);
            return response;
        }

        private static BLEModuleResponseVersion2 Version2(ModuleSettings module)
        {
            var version = new BLEModuleResponseVersion2();
            version.Version = Util.HexStringToByteArray(module.Version);
            if (!string.IsNullOrEmpty(module.CpuType))
            {
                version.CpuType = new BLEFrontEndCPUType();
                version.CpuType.Value = Parse<BLEFrontEndCPUType.EnumType>(module.CpuType);
            }
            return version;
        }

        private Payload AnswerBleModule(ModuleSettings module, BLEModuleCommand command)
        {
            var response = new BLEModuleResponse();
            if (command.isBleModuleCommandGetVersion2Selected())
            {
                response.BleModuleResponseVersion2 = Version2(module);
            }
            else if (command.isBleModuleCommandGetnRF51InfoSelected() && !string.IsNullOrEmpty(module.RamSizeKb))
            {
                var info = new BLEModuleResponseGetnRF51Info();
                info.RamSizekB = Util.HexStringToByteArray(module.RamSizeKb);
                response.BleModuleResponseGetnRF51Info = info;
            }
            else
            {
                return Error(ErrorCode.EnumType.ReqUnableToProcess);
            }
            return Respond(r => r.BleModuleResponse = response);
        }

        private static Payload Sam(byte[] value)
        {
            return Respond(r => r.SamResponse = new SamResponse(value));
        }

        private static Payload Core(byte[] value)
        {
            return Respond(r => r.CoreResponse = new CoreResponse(value));
        }

        private static Payload Respond(Action<Response> select)
        {
            var response = new Response();
            select(response);
            var payload = new Payload();
            payload.Response = response;
            return payload;
        }

        public static Payload Error(ErrorCode.EnumType code)
        {
            var error = new ErrorResponse();
            error.ErrorCode = new ErrorCode();
            error.ErrorCode.Value = code;
            error.Data = new byte[0];
            var payload = new Payload();
            payload.ErrorResponse = error;
            return payload;
        }

        /// <summary>The value of an element's BER encoding (its tag and length removed).</summary>
        private static byte[] Contents<T>(T element) where T : IASN1PreparedElement
        {
            var encoded = QuaroFen.Asn1.Encoder.EncodeAsByteArray(element);
            int index = 0;
            byte tag;
            int length;
            byte[] value;
            ASN1Util.GetNextObject(encoded, ref index, out tag, out length, out value);
            return value;
        }

        private static T Parse<T>(string name)
        {
            return (T)Enum.Parse(typeof(T), name, true);
        }
    }
}
