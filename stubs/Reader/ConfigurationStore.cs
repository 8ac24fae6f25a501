// Part of the stand-in for a card reader (a device): its configuration items and its SNMPv3 agent.
// Reads are SNMPv3 GetRequests (partial reads through OID 03000306 = SEQUENCE { item OID, offset,
// length }, or whole items by their own OID); writes are SetRequests whose varbinds are applied to
// the items. Messages are plain (no keys are held here): an encrypted message is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using QuaroFen;
using QuaroFen.SDI.SnmpV3;
using QuaroFen.SDI.SnmpV3.Helpers;

namespace Reader
{
    internal class ConfigurationStore
    {
        public const string PartialReadOid = "03000306";
        public const string BleDeviceNameOid = "030107030A04";
        private const string UsmStatsUnknownEngineIds = "2B060106030F01010400";

        private readonly Dictionary<string, byte[]> m_items = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, byte[]> m_keyCheckValues = new Dictionary<string, byte[]>();
        private uint m_unknownEngineIdReports;

        public ConfigurationStore(ReaderSettings settings, string engineId)
        {
            EngineId = engineId;
            foreach (var item in settings.ConfigurationItems)
            {
                m_items[Key(item.Oid)] = Util.HexStringToByteArray(item.ValueHex);
                if (!string.IsNullOrEmpty(item.Kcv))
                    m_keyCheckValues[Key(item.Oid)] = Util.HexStringToByteArray(item.Kcv);
            }
            foreach (var key in settings.Keys)
                m_keyCheckValues[Key(key.Oid)] = Util.HexStringToByteArray(key.Kcv);
        }

        /// <summary>The authoritative SNMP engine ID (hex).</summary>
        public string EngineId { get; }

        /// <summary>Raised with the OID of each item a SetRequest changed.</summary>
        public event Action<string> ItemChanged;

        public byte[] Get(string oid)
        {
            byte[] value;
            return m_items.TryGetValue(Key(oid), out value) ? value : null;
        }

        public void Set(string oid, byte[] value)
        {
            m_items[Key(oid)] = value;
            ItemChanged?.Invoke(Key(oid));
        }

        /// <summary>
        /// The key check value of an item. Bit 7 of the first OID byte asks for the signed form,
        /// which the reader gives for the same item. Key items answer with their stored check
        /// value; readable items with the first three bytes of the SHA-1 of their value.
        /// </summary>
        public byte[] KeyCheckValue(byte[] oid)
        {
            if (oid == null || oid.Length == 0)
                return null;
            var plain = (byte[])oid.Clone();
            plain[0] &= 0x7F;
            var key = Key(Util.ByteArrayToHexString(plain));
            byte[] kcv;
            if (m_keyCheckValues.TryGetValue(key, out kcv))
                return kcv;
            byte[] value;
            if (!m_items.TryGetValue(key, out value))
                return null;
            using (var sha1 = SHA1.Create())
                return sha1.ComputeHash(value).Take(3).ToArray();
        }

        /// <summary>
        /// Processes one SNMPv3 message and returns the reader's answer. Returns null when the
        /// message cannot be read (e.g. its scoped PDU is encrypted): the caller reports an
        /// authentication failure.
        /// </summary>
        public byte[] ProcessSnmpMessage(byte[] message)
        {
            var agent = new SnmpV3();
            agent.EngineId = EngineId;
            SnmpV3Message request;
            try
            {
                request = agent.AnalyseSnmpAnswer(Util.ByteArrayToHexString(message));
            }
            catch (Exception)
            {
                return null;
            }

            string answer;
            if (request.VarBinds == null || request.VarBinds.Count == 0)
            {
                // Discovery: report the engine ID (RFC 3414 usmStatsUnknownEngineIDs).
                m_unknownEngineIdReports++;
                answer = agent.buildSnmpMessage(PDUType.Report, UsmStatsUnknownEngineIds, m_unknownEngineIdReports.ToString("X8"),
                    ProtocolFlags.SECLEVEL_NOAUTHPRIV, SnmpV3.DefaultMaxMessageSize, 0, 0, 0, 0, EngineId, string.Empty);
            }
            else if (request.PduType == PDUType.SetRequest)
            {
                var varBinds = string.Empty;
                foreach (var vb in request.VarBinds)
                {
                    var oid = Util.ByteArrayToHexString(vb.Oid);
                    Set(oid, vb.Value);
                    varBinds += ASN1Util.BuildSequence(SnmpV3.BuildOID(oid), ASN1Util.BuildOctectString(Util.ByteArrayToHexString(vb.Value)));
                }
                answer = agent.buildSnmpMessage(PDUType.Response, varBinds, ProtocolFlags.SECLEVEL_NOAUTHPRIV);
            }
            else if (request.PduType == PDUType.GetRequest)
            {
                answer = Read(agent, request.VarBinds[0]);
            }
            else
            {
                answer = ErrorAnswer(agent, Util.ByteArrayToHexString(request.VarBinds[0].Oid), ErrorStatus.GenErr);
            }
            return Util.HexStringToByteArray(answer);
        }

        private string Read(SnmpV3 agent, VarBind varBind)
        {
            var requestedOid = Util.ByteArrayToHexString(varBind.Oid);
            string oid = requestedOid;
            int offset = 0;
            int length = int.MaxValue;
            if (requestedOid == PartialReadOid)
            {
                byte tag;
                int len;
                string rest;
                var sequence = ASN1Util.GetNextObject(Util.ByteArrayToHexString(varBind.Value), out tag, out len);
                oid = ASN1Util.GetNextObject(sequence, out tag, out len, out rest);
                offset = (int)Unsigned(ASN1Util.GetNextObject(rest, out tag, out len, out rest));
                length = (int)Unsigned(ASN1Util.GetNextObject(rest, out tag, out len, out rest));
            }

            var value = Get(oid);
            if (value == null)
                return ErrorAnswer(agent, oid, ErrorStatus.NoSuchName);

            var start = Math.Min(offset, value.Length);
            var count = Math.Min(length, value.Length - start);
            var part = Util.ByteArrayToHexString(value, start, count);
            return agent.buildSnmpMessage(PDUType.Response, oid, part, ProtocolFlags.SECLEVEL_NOAUTHPRIV,
                SnmpV3.DefaultMaxMessageSize, 0, 0, 0, 0, EngineId, string.Empty);
        }

        private string ErrorAnswer(SnmpV3 agent, string oid, ErrorStatus status)
        {
            return agent.buildSnmpMessage(PDUType.Response, oid, null, ProtocolFlags.SECLEVEL_NOAUTHPRIV,
                SnmpV3.DefaultMaxMessageSize, 0, 0, 1, (uint)status, EngineId, string.Empty);
        }

        private static ulong Unsigned(string hex)
        {
            ulong value = 0;
            foreach (var b in Util.HexStringToByteArray(hex))
                value = (value << 8) | b;
            return value;
        }

        private static string Key(string oid)
        {
            return (oid ?? string.Empty).ToUpperInvariant();
        }
    }
}
