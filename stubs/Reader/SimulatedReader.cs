// Stand-in for a card reader (a device) reached over Bluetooth LE. It offers the reader's GATT
// service with its one write/notify characteristic; the phone writes ProtocolV1 fragments to it and
// the reader answers with notified fragments. Over that link the reader is the APDU initiator and
// the phone the card: the reader selects the operation selector, reads the operation the phone
// chooses, sends its system info, then polls; each routed BER Payload the phone returns is answered
// from the reader's own state (see ReaderNodes), until the phone ends the session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using Plugin.BLE.Abstractions;
using QuaroFen;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.SDI.SnmpV3;

namespace Reader
{
    /// <summary>What the reader sends after a write: fragments to notify, in order, once the write is confirmed.</summary>
    public sealed class ReaderOutput
    {
        internal static readonly ReaderOutput None = new ReaderOutput(new List<byte[]>(), false);

        internal ReaderOutput(IList<byte[]> fragments, bool endsLink)
        {
            Fragments = fragments.ToList().AsReadOnly();
            EndsLink = endsLink;
        }

        /// <summary>ProtocolV1 fragments for the characteristic's notifications.</summary>
        public IReadOnlyList<byte[]> Fragments { get; }

        /// <summary>The reader drops the link after these notifications.</summary>
        public bool EndsLink { get; }
    }

    public partial class SimulatedReader
    {
        public const string ServiceUuid = BLEConstants.SEOS_SERVICE_UUID;
        public const string CharacteristicUuid = BLEConstants.SEOS_COMMAND_RESP_CHAR_UUID;
        public const string ClientConfigurationDescriptorUuid = BLEConstants.CHARACTERISTIC_UPDATE_NOTIFICATION_DESCRIPTOR_UUID;

        /// <summary>Largest APDU the reader sends in one piece (32 fragments of 19 bytes).</summary>
        private const int MaxPduLength = 32 * ProtocolV1Fragment.MAX_PAYLOAD_SIZE;

        private static readonly byte[] AidPrefix = { 0xA0, 0x00, 0x00, 0x03, 0x82, 0x00 };
        private static readonly byte[] AidSuffix = { 0x00, 0x01, 0x01 };
        private const byte AidSeosAdminAuthentication = 0x2D;
        private const byte AidOperationSelector = 0x2F;
        private const byte AidOperationSelectorPostReset = 0x31;

        // AdminOperation values the phone selects.
        private const ulong OperationResetSystem = 0x01;
        private const ulong OperationEnableNativePassthrough = 0x08;
        private const ulong OperationEnableInspection = 0x40;
        private const ulong OperationEnableInterpretedPassthrough = 0x80;

        private const byte P1SystemInfo = 0x55;
        private const byte BleModuleConfiguration = 0xE5;
        private const byte BleModuleReady = 0xE3;

        private readonly object m_gate = new object();
        private readonly ReaderSettings m_settings;
        private readonly ConfigurationStore m_store;
        private readonly ReaderNodes m_nodes;

        private ProtocolV1PayloadBuilder m_assembler;
        private Phase m_phase;
        private byte m_selectedAid;
        private readonly List<byte> m_phoneChunks = new List<byte>();
        private readonly Queue<byte[]> m_pendingAnswerPieces = new Queue<byte[]>();
        private bool m_freshBoot = true;
        private int m_delayedResetMilliseconds = -1;
        private bool m_bleModuleConfiguration;

        private enum Phase
        {
            Idle,
            Selecting,
            SystemInfo,
            Session,
            OperationSelection,
            Ended
        }

        public SimulatedReader(string settingsPath)
        {
            m_settings = ReaderSettings.Load(settingsPath);
            m_store = new ConfigurationStore(m_settings, ComputeEngineId(m_settings));
            m_nodes = new ReaderNodes(m_settings, m_store);
        }

        public string Address => m_settings.Address;

        /// <summary>
        /// The advertised name: configuration item 030107030A04 (a length byte, then the name) when
        /// it holds one, else the name from the settings.
        /// </summary>
        public string Name
        {
            get
            {
                var value = m_store.Get(ConfigurationStore.BleDeviceNameOid);
                return value != null && value.Length > 1 && value[0] > 0 ? Encoding.UTF8.GetString(value, 1, Math.Min(value[0], value.Length - 1)) : m_settings.Name;
            }
        }

        public int Rssi => m_settings.Rssi;

        /// <summary>Readers advertise while no phone is connected.</summary>
        public bool Advertising => !IsConnected;

        public bool IsConnected { get; private set; }

        /// <summary>The SNMP engine ID of the reader's SAM (hex).</summary>
        public string EngineId => m_store.EngineId;

        /// <summary>Raised with the duration of each beep pattern the reader plays.</summary>
        public event Action<TimeSpan> Beeped;

        /// <summary>The value of a configuration item (OID contents as hex), or null.</summary>
        public byte[] GetConfigurationItem(string oid) => m_store.Get(oid);

        /// <summary>A phone connected to the GATT server.</summary>
        public void Connect()
        {
            lock (m_gate)
            {
                IsConnected = true;
                m_assembler = new ProtocolV1PayloadBuilder();
                ResetSession(Phase.Idle);
            }
        }

        /// <summary>The link is down (dropped by either side).</summary>
        public void Disconnect()
        {
            lock (m_gate)
            {
                IsConnected = false;
                if (m_delayedResetMilliseconds >= 0)
                    Restart();
                ResetSession(Phase.Idle);
            }
        }

        /// <summary>The reader is switched off and on: its next session selects the post-reset operation selector.</summary>
        public void PowerCycle()
        {
            lock (m_gate)
            {
                Restart();
            }
        }

        /// <summary>
        /// The phone wrote the characteristic's client configuration descriptor. Enabling
        /// notifications starts a session: the reader selects its admin application.
        /// </summary>
        public ReaderOutput EnableNotifications(bool enable)
        {
            lock (m_gate)
            {
                if (!enable || !IsConnected)
                    return ReaderOutput.None;
                var output = new List<byte[]>();
                if (!SelectUpdater(output) && !AnnounceBleSpecialMode(output))
                    Select(m_freshBoot ? AidOperationSelectorPostReset : AidSeosAdminAuthentication, output);
                m_freshBoot = false;
                return new ReaderOutput(output, false);
            }
        }

        /// <summary>The phone wrote one fragment to the characteristic.</summary>
        public ReaderOutput Receive(byte[] fragment)
        {
            lock (m_gate)
            {
                if (!IsConnected || fragment == null || fragment.Length == 0)
                    return ReaderOutput.None;

                try
                {
                    if (!m_assembler.ProcessFragment(fragment))
                        return ReaderOutput.None;
                }
                catch (ArgumentException)
                {
                    // Not a ProtocolV1 fragment, or more data than the reader's buffer holds.
                    return ReaderOutput.None;
                }

                var type = m_assembler.LastProcessedFragmentType;
                var apdu = m_assembler.GetPayloadAndReset();
                var output = new List<byte[]>();
                if (type == ProtocolV1FragmentType.Extension || type == ProtocolV1FragmentType.END_OF_TRANSACTION)
                {
                    OnExtension(apdu, output);
                    return new ReaderOutput(output, false);
                }
                if (m_bleModuleConfiguration)
                {
                    OnBleModuleRequest(apdu, output);
                    return new ReaderOutput(output, false);
                }

                var endsLink = OnResponseApdu(apdu, output);
                if (endsLink)
                    m_phase = Phase.Ended;
                return new ReaderOutput(output, endsLink);
            }
        }

        /// <summary>
        /// E5 switches the link to the BLE module's own configuration protocol: the module answers
        /// that it is ready (E3 01).
        /// </summary>
        private void OnExtension(byte[] message, List<byte[]> output)
        {
            if (OnBleSpecialModeExtension(message, output))
                return;
            if (message[0] != BleModuleConfiguration)
                return;
            m_bleModuleConfiguration = true;
            var fragments = new ProtocolV1FragmentList();
            fragments.ComputeProtocolV1FragmentList(new byte[] { BleModuleReady, 0x01 }, true);
            output.AddRange(fragments.Fragments.Select(f => f.Encoded));
        }

        /// <summary>A request to the BLE module in its configuration protocol: 8C 00 asks for its version (BLEModuleResponse).</summary>
        private void OnBleModuleRequest(byte[] request, List<byte[]> output)
        {
            if (request.Length < 1 || request[0] != 0x8C)
                return;
            var answer = m_nodes.BleModuleVersion();
            if (answer != null)
                Send(QuaroFen.Asn1.Encoder.EncodeAsByteArray(answer), output);
        }

        /// <summary>Handles the phone's answer to the reader's last command; true when the reader ends the link.</summary>
        private bool OnResponseApdu(byte[] apdu, List<byte[]> output)
        {
            if (m_bootloadStep != BootloadStep.None)
                return OnBootloadApdu(apdu, output);
            if (m_bleSpecialMode)
                return OnDfuRecord(apdu, output);
            if (apdu.Length < 2)
                return true;
            var sw = (ushort)((apdu[apdu.Length - 2] << 8) | apdu[apdu.Length - 1]);
            var data = apdu.Take(apdu.Length - 2).ToArray();

            switch (m_phase)
            {
                case Phase.Selecting:
                    if (m_selectedAid == AidSeosAdminAuthentication)
                    {
                        if (OnSeosAdminAuthentication(data, sw, output)) return false;
                        // After the Seos admin authentication (SeosAdminAuthentication.cs), whatever
                        // its outcome, the reader goes on to the operation selector.
                        Select(AidOperationSelector, output);
                        return false;
                    }
                    return OnOperationSelection(data, sw, output);

                case Phase.OperationSelection:
                    return OnOperationSelection(data, sw, output);

                case Phase.SystemInfo:
                    m_phase = Phase.Session;
                    Poll(output);
                    return false;

                case Phase.Session:
                    return OnSessionApdu(data, sw, output);

                default:
                    return true;
            }
        }

        private bool OnSessionApdu(byte[] data, ushort sw, List<byte[]> output)
        {
            // A message longer than the link's PDU comes in pieces ending in 6100; each is
            // fetched with GET RESPONSE.
            if (sw == 0x6100)
            {
                m_phoneChunks.AddRange(data);
                Send(new byte[] { 0x00, 0xC0, 0x00, 0x00, 0x00 }, output);
                return false;
            }
            if (m_phoneChunks.Count > 0)
            {
                data = m_phoneChunks.Concat(data).ToArray();
                m_phoneChunks.Clear();
            }

            if (data.Length == 0)
            {
                if (m_pendingAnswerPieces.Count > 0 && sw == 0x9000)
                {
                    Send(m_pendingAnswerPieces.Dequeue(), output);
                    return false;
                }
                switch (sw)
                {
                    case 0x9000:
                        Poll(output);
                        return false;
                    case 0x9300:
                        // The termination answer was taken: the reader asks for the operation
                        // that closes the session.
                                    m_phase = Phase.OperationSelection;
                        Send(new byte[] { 0x00, 0xDA, 0x71, 0x00, 0x00 }, output);
                        return false;
                    default:
                        // 9200 (last message taken) or a refusal ends the session.
                        return true;
                }
            }

            if (data.Length < 6)
                return true;

            var replyTo = data[2];
            var effects = new NodeEffects();
            Payload answer;
            try
            {
                var request = MessageBuilder.Create().Decode<Payload>(data);
                answer = m_nodes.Answer(request, effects);
            }
            catch (Exception)
            {
                answer = ReaderNodes.Error(ErrorCode.EnumType.badParameters);
            }
            Apply(effects);

            if (replyTo == 0x00)
            {
                // No answer expected.
                if (sw == 0x9200 || effects.CoreReset)
                    return true;
                Poll(output);
                return false;
            }

            QueueAnswer(MessageBuilder.Create().WithoutRoute().BuildAsByteArray(answer));
            Send(m_pendingAnswerPieces.Dequeue(), output);
            return false;
        }

        /// <summary>The phone's choice of operation: 6F L 85 L INTEGER(operation) INTEGER(extra) + SW.</summary>
        private bool OnOperationSelection(byte[] data, ushort sw, List<byte[]> output)
        {
            ulong operation;
            if (sw != 0x9000 || !TryReadOperation(data, out operation))
                return true;

            if (operation == OperationResetSystem)
            {
                Restart();
                return true;
            }
            if (operation == OperationEnableInspection || operation == OperationEnableInterpretedPassthrough)
            {
                m_phase = Phase.SystemInfo;
                var info = m_nodes.SamVersionInfoContents();
                var command = new byte[] { 0x00, 0xDA, P1SystemInfo, 0x00, (byte)info.Length }.Concat(info).ToArray();
                Send(command, output);
                return false;
            }
            if (OnBootloadOperation(operation, OperationParameter(data), output) || OnBleSpecialModeOperation(operation))
                return false;
            // Exit (Illegal) and the operations this reader does not offer end the session.
            return true;
        }

        private static bool TryReadOperation(byte[] data, out ulong operation)
        {
            operation = 0;
            try
            {
                byte tag;
                int length;
                string rest;
                var fci = ASN1Util.GetNextObject(Util.ByteArrayToHexString(data), out tag, out length);
                if (tag != 0x6F)
                    return false;
                var selection = ASN1Util.GetNextObject(fci, out tag, out length);
                if (tag != 0x85)
                    return false;
                var value = ASN1Util.GetNextObject(selection, out tag, out length, out rest);
                foreach (var b in Util.HexStringToByteArray(value))
                    operation = (operation << 8) | b;
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private void Apply(NodeEffects effects)
        {
            if (effects.Beep > TimeSpan.Zero)
                Beeped?.Invoke(effects.Beep);
            if (effects.DelayedResetMilliseconds >= 0)
                m_delayedResetMilliseconds = effects.DelayedResetMilliseconds;
            if (effects.CoreReset)
                Restart();
        }

        /// <summary>The answer goes in one APDU, or chained: DA 74 pieces then a final DA 75.</summary>
        private void QueueAnswer(byte[] payload)
        {
            const int pieceLength = MaxPduLength - 7;
            if (payload.Length <= pieceLength)
            {
                m_pendingAnswerPieces.Enqueue(AnswerApdu(0x73, payload, 0, payload.Length));
                return;
            }
            for (int offset = 0; offset < payload.Length; offset += pieceLength)
            {
                var length = Math.Min(pieceLength, payload.Length - offset);
                var last = offset + length >= payload.Length;
                m_pendingAnswerPieces.Enqueue(AnswerApdu(last ? (byte)0x75 : (byte)0x74, payload, offset, length));
            }
        }

        private static byte[] AnswerApdu(byte p1, byte[] payload, int offset, int length)
        {
            var apdu = new byte[7 + length];
            apdu[1] = 0xDA;
            apdu[2] = p1;
            apdu[5] = (byte)(length >> 8);
            apdu[6] = (byte)length;
            Array.Copy(payload, offset, apdu, 7, length);
            return apdu;
        }

        private void Select(byte aidByte, List<byte[]> output)
        {
            var aid = AidPrefix.Concat(new[] { aidByte }).Concat(AidSuffix).ToArray();
            m_selectedAid = aidByte;
            m_phase = Phase.Selecting;
            Send(new byte[] { 0x00, 0xA4, 0x04, 0x00, (byte)aid.Length }.Concat(aid).ToArray(), output);
        }

        /// <summary>The reader is ready for the phone's next message.</summary>
        private void Poll(List<byte[]> output)
        {
            Send(new byte[] { 0x00, 0xDA, 0x72, 0x00, 0x00 }, output);
        }

        private static void Send(byte[] apdu, List<byte[]> output)
        {
            var fragments = new ProtocolV1FragmentList();
            fragments.ComputeProtocolV1FragmentList(apdu);
            output.AddRange(fragments.Fragments.Select(f => f.Encoded));
        }

        private void Restart()
        {
            m_freshBoot = true;
            m_delayedResetMilliseconds = -1;
        }

        private void ResetSession(Phase phase)
        {
            m_phase = phase;
            m_phoneChunks.Clear();
            m_pendingAnswerPieces.Clear();
            m_bleModuleConfiguration = false;
            m_bootloadStep = BootloadStep.None;
            m_seosAdminStep = SeosAdminStep.None;
        }

        /// <summary>
        /// The engine ID is the OID 1.3.6.1.4.1.29240.1.1.3.5.{15|21|30}.serial: the arc after 5
        /// follows the board revision, the last is the SAM serial number in decimal.
        /// </summary>
        private static string ComputeEngineId(ReaderSettings settings)
        {
            var serial = Util.HexStringToByteArray(settings.Sam.SerialNumber);
            var number = new BigInteger(serial.Reverse().Concat(new byte[] { 0 }).ToArray());
            string root;
            switch (settings.Core.BoardRev)
            {
                case "Rev6":
                case "Rev7":
                    root = "1.3.6.1.4.1.29240.1.1.3.5.21.";
                    break;
                case "Rev8":
                    root = "1.3.6.1.4.1.29240.1.1.3.5.30.";
                    break;
                default:
                    root = "1.3.6.1.4.1.29240.1.1.3.5.15.";
                    break;
            }
            return Util.ByteArrayToHexString(SnmpV3.OIDEncode(root + number.ToString()));
        }
    }
}
