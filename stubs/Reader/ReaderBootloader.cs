// Part of the stand-in for a card reader (a device): its bootload paths. When the phone selects
// the core or SAM bootload operation, the reader announces the switch (system info, Info command,
// DA 44 "reset follows"), drops the link and restarts in that bootloader, which selects its updater
// application (core: ..29, SAM: ..28) on each following link. There the phone sends firmware
// records, framed as on a UART (length, message, CRC16):
//   core: routed messages carrying CoreCommand.ProcessFirmwareData = offset (4 bytes) + image
//         bytes; the last one, CoreCommand.Reset (answer expected), activates the image;
//   SAM:  routed messages to the SNMP loader carrying an OCTET STRING with a loader APDU:
//         A0 D0 00 00 00 Lh Ll offset (4) + image bytes writes, A0 D2 00 00 00 00 00 (the last
//         record) closes the image; the core reset that follows activates it.
// An image starts with its version (2 bytes), firmware ID (2 bytes) and total length (4 bytes);
// once active, the component reports that version and ID (a new SAM image also deletes the
// assemblies if the operation asked so). Messages whose timeout byte is FF get no answer. The
// written image is kept across lost links, so an interrupted upgrade is resumed.
// The native passthrough operation also drops the link: on the next link the reader selects its
// passthrough application (..2C) and, once the phone takes it, serves the session's messages there,
// framed as on a UART both ways.
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace Reader
{
    public partial class SimulatedReader
    {
        private const ulong OperationEnterSamBootloadMode = 0x02;
        private const ulong OperationEnterCoreBootloadMode = 0x04;
        private const byte AidBleCoreUpdater = 0x29;
        private const byte AidSamUpdater = 0x28;
        private const byte AidPassthrough = 0x2C;
        private const int ImageHeaderLength = 8;
        private const ulong DeleteAllAssemblies = 1;

        private enum Bootloader
        {
            None,
            Core,
            Sam
        }

        private enum BootloadStep
        {
            None,
            SwitchSystemInfo,
            SwitchInfo,
            SwitchResetNotice,
            UpdaterSelected,
            PassthroughSelected,
            Passthrough,
            Records,
            Activating
        }

        private BootloadStep m_bootloadStep;
        private Bootloader m_requestedBootloader;
        private Bootloader m_bootloader;
        private ulong m_bootloadParameter;
        private bool m_imageClosed;
        private bool m_nativePassthrough;
        private byte[] m_image = new byte[0];
        private readonly SortedDictionary<int, int> m_written = new SortedDictionary<int, int>();

        /// <summary>True while the reader runs its core or SAM bootloader.</summary>
        public bool InBootloader => m_bootloader != Bootloader.None;

        /// <summary>A bootloader selects its updater application; after the native passthrough operation, the reader selects its passthrough application.</summary>
        private bool SelectUpdater(List<byte[]> output)
        {
            if (m_nativePassthrough)
            {
                Select(AidPassthrough, output);
                m_bootloadStep = BootloadStep.PassthroughSelected;
                return true;
            }
            if (m_bootloader == Bootloader.None)
                return false;
            Select(m_bootloader == Bootloader.Core ? AidBleCoreUpdater : AidSamUpdater, output);
            m_bootloadStep = BootloadStep.UpdaterSelected;
            return true;
        }

        /// <summary>
        /// The phone chose a bootload operation; false for other operations (the native passthrough
        /// is noted for the next link, and this one ends).
        /// </summary>
        private bool OnBootloadOperation(ulong operation, ulong parameter, List<byte[]> output)
        {
            m_nativePassthrough = operation == OperationEnableNativePassthrough;
            if (operation == OperationEnterCoreBootloadMode)
                m_requestedBootloader = Bootloader.Core;
            else if (operation == OperationEnterSamBootloadMode)
                m_requestedBootloader = Bootloader.Sam;
            else
                return false;
            m_bootloadParameter = parameter;
            var info = m_nodes.SamVersionInfoContents();
            Send(new byte[] { 0x00, 0xDA, P1SystemInfo, 0x00, (byte)info.Length }.Concat(info).ToArray(), output);
            m_bootloadStep = BootloadStep.SwitchSystemInfo;
            return true;
        }

        /// <summary>The extra INTEGER of the operation selection (6F L 85 L INTEGER INTEGER), or 0.</summary>
        private static ulong OperationParameter(byte[] data)
        {
            try
            {
                byte tag;
                int length;
                string rest;
                var fci = ASN1Util.GetNextObject(Util.ByteArrayToHexString(data), out tag, out length);
                var selection = ASN1Util.GetNextObject(fci, out tag, out length);
                ASN1Util.GetNextObject(selection, out tag, out length, out rest);
                var value = ASN1Util.GetNextObject(rest, out tag, out length, out rest);
                ulong parameter = 0;
                foreach (var b in Util.HexStringToByteArray(value))
                    parameter = (parameter << 8) | b;
                return parameter;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>Handles the phone's APDU during a bootload step; true when the reader ends the link.</summary>
        private bool OnBootloadApdu(byte[] apdu, List<byte[]> output)
        {
            if (apdu.Length < 2)
                return true;
            var sw = (ushort)((apdu[apdu.Length - 2] << 8) | apdu[apdu.Length - 1]);
            var data = apdu.Take(apdu.Length - 2).ToArray();
            switch (m_bootloadStep)
            {
                case BootloadStep.SwitchSystemInfo:
                    // Info: the phone answers with 4 bytes.
                    Send(new byte[] { 0x00, 0x10, 0x00, 0x00, 0x04 }, output);
                    m_bootloadStep = BootloadStep.SwitchInfo;
                    return false;
                case BootloadStep.SwitchInfo:
                    if (sw != 0x9000 || data.Length != 4)
                        return EndBootloadSession();
                    // The reader tells the phone that its reset follows.
                    Send(new byte[] { 0x00, 0xDA, 0x44, 0x00, 0x00 }, output);
                    m_bootloadStep = BootloadStep.SwitchResetNotice;
                    return false;
                case BootloadStep.SwitchResetNotice:
                    if (sw == 0x9000)
                        m_bootloader = m_requestedBootloader;
                    return EndBootloadSession();
                case BootloadStep.UpdaterSelected:
                    if (sw != 0x9000)
                        return EndBootloadSession();
                    m_bootloadStep = BootloadStep.Records;
                    Poll(output);
                    return false;
                case BootloadStep.PassthroughSelected:
                    m_nativePassthrough = false;
                    if (sw != 0x9000)
                        return EndBootloadSession();
                    m_phase = Phase.Session;
                    m_bootloadStep = BootloadStep.Passthrough;
                    Poll(output);
                    return false;
                case BootloadStep.Passthrough:
                    return OnPassthroughApdu(data, sw, output);
                case BootloadStep.Activating:
                    // The activation answer was taken: the reader restarts on its new image.
                    Activate();
                    return EndBootloadSession();
                default:
                    return OnFirmwareRecord(data, sw, output);
            }
        }

        /// <summary>
        /// A session message over the passthrough: framed (length, message, CRC16), answered framed;
        /// pieces, polls and the session's end as in any session.
        /// </summary>
        private bool OnPassthroughApdu(byte[] data, ushort sw, List<byte[]> output)
        {
            if (sw == 0x6100 || data.Length == 0)
                return OnSessionApdu(data, sw, output);
            data = m_phoneChunks.Concat(data).ToArray();
            m_phoneChunks.Clear();
            if (!Unframe(ref data) || data.Length < 6)
                return OnSessionApdu(data, sw, output);
            var replyTo = data[4] == 0xFF ? (byte)0x00 : data[2];
            var effects = new NodeEffects();
            Payload answer;
            try
            {
                answer = m_nodes.Answer(MessageBuilder.Create().Decode<Payload>(data), effects);
            }
            catch (Exception)
            {
                answer = ReaderNodes.Error(ErrorCode.EnumType.badParameters);
            }
            Apply(effects);
            if (replyTo == 0x00 && (sw == 0x9200 || effects.CoreReset))
                return true;
            if (replyTo == 0x00)
            {
                Poll(output);
                return false;
            }
            var encoded = MessageBuilder.Create().WithoutRoute().BuildAsByteArray(answer);
            QueueAnswer(Frame(new byte[] { data[1], replyTo, 0x00, 0x00, 0x00, 0x00 }.Concat(encoded).ToArray()));
            Send(m_pendingAnswerPieces.Dequeue(), output);
            return false;
        }

        private bool EndBootloadSession()
        {
            m_bootloadStep = BootloadStep.None;
            return true;
        }

        private bool OnFirmwareRecord(byte[] data, ushort sw, List<byte[]> output)
        {
            if (sw != 0x9000 && sw != 0x9200)
                return EndBootloadSession();
            // Over the updater link the phone frames each message as on a UART: length (2) +
            // message + CRC16 (2).
            var uart = Unframe(ref data);
            if (data.Length < 6)
                return EndBootloadSession();
            var replyTo = data[4] == 0xFF ? (byte)0x00 : data[2];
            if (m_bootloader == Bootloader.Sam && data[1] != CoreNode)
                return OnLoaderRecord(data, replyTo, uart, output);
            Payload record;
            try
            {
                record = DecodeRouted(data);
            }
            catch (Exception)
            {
                record = null;
            }
            if (record == null || !record.isCoreCommandSelected())
                return Answer(ReaderNodes.Error(ErrorCode.EnumType.badParameters), replyTo, uart, output);

            var command = record.CoreCommand;
            if (command.isCoreCommandProcessFirmwareDataSelected() && m_bootloader == Bootloader.Core)
            {
                var ok = Write(command.CoreCommandProcessFirmwareData);
                if (replyTo == 0x00)
                {
                    Poll(output);
                    return false;
                }
                return Answer(ok ? CoreAnswer() : ReaderNodes.Error(ErrorCode.EnumType.badParameters), replyTo, uart, output);
            }
            if (command.isCoreCommandResetSelected())
            {
                if (!ImageComplete() || (m_bootloader == Bootloader.Sam && !m_imageClosed))
                    return Answer(ReaderNodes.Error(ErrorCode.EnumType.ReqUnableToProcess), replyTo, uart, output);
                if (replyTo == 0x00)
                {
                    Activate();
                    return EndBootloadSession();
                }
                m_bootloadStep = BootloadStep.Activating;
                return Answer(CoreAnswer(), replyTo, uart, output);
            }
            return Answer(ReaderNodes.Error(ErrorCode.EnumType.ReqUnableToProcess), replyTo, uart, output);
        }

        /// <summary>A record for the SNMP loader: an OCTET STRING holding one loader APDU.</summary>
        private bool OnLoaderRecord(byte[] data, byte replyTo, bool uart, List<byte[]> output)
        {
            int index = 6;
            byte tag;
            int length;
            byte[] apdu;
            try
            {
                ASN1Util.GetNextObject(data, ref index, out tag, out length, out apdu);
            }
            catch (Exception)
            {
                return EndBootloadSession();
            }
            var ok = tag == 0x04 && apdu.Length >= 7 && apdu[0] == 0xA0;
            if (ok && apdu[1] == 0xD0)
                ok = Write(apdu.Skip(7).ToArray());
            else if (ok && apdu[1] == 0xD2)
                ok = m_imageClosed = ImageComplete();
            else
                ok = false;
            if (replyTo == 0x00)
            {
                Poll(output);
                return false;
            }
            var sw = ok ? new byte[] { 0x90, 0x00 } : new byte[] { 0x6A, 0x80 };
            var answer = new byte[] { 0x04, 0x02 }.Concat(sw).ToArray();
            if (uart)
                answer = Frame(new byte[] { LoaderNode, replyTo, 0x00, 0x00, 0x00, 0x00 }.Concat(answer).ToArray());
            QueueAnswer(answer);
            Send(m_pendingAnswerPieces.Dequeue(), output);
            return false;
        }

        private const byte CoreNode = 0x01;
        private const byte LoaderNode = 0x58;

        private bool Answer(Payload answer, byte replyTo, bool uart, List<byte[]> output)
        {
            if (replyTo == 0x00)
            {
                Poll(output);
                return false;
            }
            var encoded = MessageBuilder.Create().WithoutRoute().BuildAsByteArray(answer);
            if (uart)
                encoded = Frame(new byte[] { CoreNode, replyTo, 0x00, 0x00, 0x00, 0x00 }.Concat(encoded).ToArray());
            QueueAnswer(encoded);
            Send(m_pendingAnswerPieces.Dequeue(), output);
            return false;
        }

        private static bool Unframe(ref byte[] data)
        {
            if (data.Length < 4)
                return false;
            var length = Util.GetUInt16(data, 0);
            if (2 + length + 2 > data.Length || Crc16.Compute(0, data, 0, 2 + length) != Util.GetUInt16(data, 2 + length))
                return false;
            data = data.Skip(2).Take(length).ToArray();
            return true;
        }

        private static byte[] Frame(byte[] message)
        {
            var framed = new byte[2 + message.Length + 2];
            framed[0] = (byte)(message.Length >> 8);
            framed[1] = (byte)message.Length;
            Array.Copy(message, 0, framed, 2, message.Length);
            var crc = Crc16.Compute(0, framed, 0, 2 + message.Length);
            framed[2 + message.Length] = (byte)(crc >> 8);
            framed[3 + message.Length] = (byte)crc;
            return framed;
        }

        private static Payload CoreAnswer()
        {
            var response = new Response();
            response.CoreResponse = new CoreResponse(new byte[0]);
            var payload = new Payload();
            payload.Response = response;
            return payload;
        }

        /// <summary>A routed message: the 6-byte header, then one BER Payload (bytes after it are ignored).</summary>
        private static Payload DecodeRouted(byte[] data)
        {
            int index = 6;
            byte tag;
            int length;
            byte[] value;
            ASN1Util.GetNextObject(data, ref index, out tag, out length, out value);
            return MessageBuilder.Create().DecodeAny<Payload>(data, 6, index - 6);
        }

        /// <summary>Writes offset (4 bytes, big endian) + bytes into the new image.</summary>
        private bool Write(byte[] piece)
        {
            if (piece == null || piece.Length < 4)
                return false;
            var offset = (int)Util.GetUInt32(piece, 0);
            var length = piece.Length - 4;
            if (offset < 0 || offset + length > 16 * 1024 * 1024)
                return false;
            if (m_image.Length < offset + length)
                Array.Resize(ref m_image, offset + length);
            Array.Copy(piece, 4, m_image, offset, length);
            m_written[offset] = Math.Max(length, m_written.ContainsKey(offset) ? m_written[offset] : 0);
            return true;
        }

        /// <summary>Every byte of the image, as long as its header says, has been written.</summary>
        private bool ImageComplete()
        {
            if (!Covered(ImageHeaderLength))
                return false;
            var total = (int)Util.GetUInt32(m_image, 4);
            return total >= ImageHeaderLength && Covered(total);
        }

        private bool Covered(int length)
        {
            int end = 0;
            foreach (var range in m_written)
            {
                if (range.Key > end)
                    break;
                end = Math.Max(end, range.Key + range.Value);
                if (end >= length)
                    return true;
            }
            return end >= length;
        }

        private void Activate()
        {
            var version = Util.ByteArrayToHexString(m_image, 0, 2);
            var firmwareId = Util.ByteArrayToHexString(m_image, 2, 2);
            if (m_bootloader == Bootloader.Core)
            {
                m_settings.Core.Version = version;
                m_settings.Core.FirmwareId = firmwareId;
            }
            else
            {
                m_settings.Sam.Version = version;
                m_settings.Sam.FirmwareId = firmwareId;
                if (m_bootloadParameter == DeleteAllAssemblies)
                    m_settings.Interpreter.Assemblies.Clear();
            }
            m_bootloader = Bootloader.None;
            m_imageClosed = false;
            m_image = new byte[0];
            m_written.Clear();
            Restart();
        }
    }
}
