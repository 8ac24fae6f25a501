/*
 * Encodes outgoing SNMPv3 messages and decodes answers as hex text, with ASN1Util doing the TLV
 * work and the IConf and IAuth chosen at construction doing encryption and MAC. Callers set keys,
 * engine ID and user with SetConfiguration, then call a buildSnmpMessage overload. Each overload
 * raises the message counter and goes through BuildMessage, which encrypts the scoped PDU first
 * and signs the whole message last. AnalyseSnmpAnswer walks an answer the other way and stores the
 * engine boots and time it reports, which later messages and AES IVs reuse.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using QuaroFen.SDI.Snmp;
using QuaroFen.SDI.SnmpV3.Helpers;

namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// Builds and reads SNMPv3 messages (RFC 3412) under the user-based security model (RFC 3414):
    /// msgGlobalData, USM security parameters and a scoped PDU. Engine IDs, user names, OIDs, keys,
    /// values and messages are hex strings; OIDs are DER contents without tag and length.
    /// </summary>
    /// <remarks>
    /// A security level whose key is not configured is announced in msgFlags but not applied: the
    /// authentication parameters stay empty and the scoped PDU stays plain.
    /// </remarks>
    public class SnmpV3
    {
        public const uint DefaultMaxMessageSize = 65507;

        /// <summary>
        /// msgVersion 3 marks SNMPv3, and msgSecurityModel 3 names the user-based model.
        /// </summary>
        private const int Version3 = 3;
        private const int UserBasedSecurityModel = 3;
        /// <summary>
        /// Byte length of the random salt sent as msgPrivacyParameters; BuildIV also compares the
        /// cipher block size with it to pick the IV layout.
        /// </summary>
        private const int SaltLength = 8;

        private readonly uint m_maxMessageSize;
        private readonly IConf m_conf;
        private readonly IAuth m_auth;

        /// <summary>
        /// Raised before use, so the first message gets id 1; every builder overload shares this
        /// counter.
        /// </summary>
        private uint m_messageId;
        /// <summary>
        /// Zero until an answer with a non-empty engine ID arrives, so a first discovery request
        /// carries boots and time of 0. Both values then feed the USM header and the AES IV of
        /// later messages.
        /// </summary>
        private uint m_engineBoots;
        private uint m_engineTime;

        /// <summary>
        /// AES-CBC privacy with OMAC authentication.
        /// </summary>
        public SnmpV3()
            : this(DefaultMaxMessageSize, ConfFactory.AES_CBC)
        {
        }

        /// <summary>
        /// privacyAlgorithm is a ConfFactory id; the AES ids authenticate with OMAC, the DES ids
        /// with SMAC.
        /// </summary>
        public SnmpV3(uint maxMessageSize, byte privacyAlgorithm)
        {
            m_maxMessageSize = maxMessageSize;
            m_conf = ConfFactory.getInstance(privacyAlgorithm);
            // Ids up to and including AES_CBC pick OMAC; any higher id picks SMAC.
            m_auth = AuthFactory.getInstance(privacyAlgorithm <= ConfFactory.AES_CBC ? AuthFactory.OMAC : AuthFactory.SMAC);
        }

        /// <summary>
        /// Authoritative engine ID, also the context engine ID of requests.
        /// </summary>
        public string EngineId { get; set; }

        public string Username { get; set; }

        internal string AuthKey { get; private set; }

        internal string PrivKey { get; private set; }

        /// <summary>
        /// A null or empty key turns that service off both when building and when reading.
        /// contextEngineId also becomes the authoritative engine ID in the USM header.
        /// </summary>
        public void SetConfiguration(string authKey, string privKey, string contextEngineId, string username)
        {
            AuthKey = authKey;
            PrivKey = privKey;
            EngineId = contextEngineId;
            Username = username;
        }

        /// <summary>
        /// One variable binding: the OID with value as the contents of an OCTET STRING, or NULL
        /// when value is null. An empty OID gives an empty binding list.
        /// </summary>
        public string buildSnmpMessage(PDUType type, string oid, string value, ProtocolFlags flags)
        {
            return buildSnmpMessage(type, BuildVarBind(oid, value), flags);
        }

        /// <summary>
        /// varBinds holds encoded VarBind SEQUENCEs, placed as they are in the binding list.
        /// </summary>
        public string buildSnmpMessage(PDUType type, string varBinds, ProtocolFlags flags)
        {
            // The message id doubles as request-id. Error-status and error-index are 0, the
            // context engine ID is EngineId and the context name is empty.
            uint messageId = ++m_messageId;
            return BuildMessage(type, varBinds, flags, messageId, m_maxMessageSize, messageId, 0, 0, EngineId, string.Empty);
        }

        /// <summary>
        /// Sets every header and PDU field; for a GetBulkRequest nonRepeaters takes the place of
        /// errorStatus (RFC 3416).
        /// </summary>
        public string buildSnmpMessage(PDUType type, string oid, string value, ProtocolFlags flags, uint maxSize, uint nonRepeaters, uint requestId, uint errorIndex, uint errorStatus, string contextEngineId, string contextName)
        {
            uint status = type == PDUType.GetBulkRequest ? nonRepeaters : errorStatus;
            return BuildMessage(type, BuildVarBind(oid, value), flags, ++m_messageId, maxSize, requestId, status, errorIndex, contextEngineId, contextName);
        }

        /// <summary>
        /// Reads a message: checks its MAC and decrypts its scoped PDU when the keys are configured.
        /// A report of a USM failure other than an unknown engine ID or time window (the answers to
        /// discovery) throws a SecurityException.
        /// </summary>
        public SnmpV3Message AnalyseSnmpAnswer(string answer)
        {
            string hex = answer.ToUpperInvariant();
            byte tag;
            int length;
            string afterMessage;
            string body = ASN1Util.GetNextObject(hex, out tag, out length, out afterMessage);
            // Character offset where the outer SEQUENCE ends; anything after it is left out of the
            // MAC check.
            int messageEnd = hex.Length - afterMessage.Length;

            // Skips msgVersion, then takes msgGlobalData, the msgSecurityParameters contents, and
            // the scoped PDU (or its encrypted OCTET STRING) together with its tag.
            ASN1Util.GetNextObject(body, out tag, out length, out body);
            string header = ASN1Util.GetNextObject(body, out tag, out length, out body);
            string securityParameters = ASN1Util.GetNextObject(body, out tag, out length, out body);
            string afterSecurityParameters = body;
            byte dataTag;
            string data = ASN1Util.GetNextObject(body, out dataTag, out length, out body);

            ASN1Util.GetNextObject(header, out tag, out length, out header);
            ASN1Util.GetNextObject(header, out tag, out length, out header);
            // After msgID and msgMaxSize are skipped, the one-byte msgFlags OCTET STRING is read
            // as hex.
            ProtocolFlags flags = (ProtocolFlags)Convert.ToByte(ASN1Util.GetNextObject(header, out tag, out length, out header), 16);

            // The security parameters hold one SEQUENCE of engine ID, boots, time, user name
            // (skipped), MAC and salt. afterAuthParameters keeps the salt object so that the MAC
            // position can be found.
            string usm = ASN1Util.GetNextObject(securityParameters, out tag, out length);
            string engineId = ASN1Util.GetNextObject(usm, out tag, out length, out usm);
            uint boots = (uint)ParseInteger(ASN1Util.GetNextObject(usm, out tag, out length, out usm));
            uint time = (uint)ParseInteger(ASN1Util.GetNextObject(usm, out tag, out length, out usm));
            ASN1Util.GetNextObject(usm, out tag, out length, out usm);
            string authParameters = ASN1Util.GetNextObject(usm, out tag, out length, out usm);
            string afterAuthParameters = usm;
            string privParameters = ASN1Util.GetNextObject(usm, out tag, out length, out usm);

            if ((flags & ProtocolFlags.AUTHENTICATE) != 0 && !string.IsNullOrEmpty(AuthKey) && authParameters.Length > 0)
            {
                // Counts back from the end: the scoped PDU follows the security parameters, and
                // the salt object follows the MAC, so subtracting both remainders and the MAC
                // length gives the start of the MAC contents. Those characters, 24 for a 12-byte
                // MAC, become zeros, and the MAC is recomputed the way BuildMessage signs.
                int authStart = messageEnd - afterSecurityParameters.Length - afterAuthParameters.Length - authParameters.Length;
                string zeroed = hex.Substring(0, authStart) + new string('0', authParameters.Length) + hex.Substring(authStart + authParameters.Length, messageEnd - authStart - authParameters.Length);
                string mac = Util.ByteArrayToHexString(m_auth.ComputeMac(Util.HexStringToByteArray(AuthKey), Util.HexStringToByteArray(zeroed)));
                if (mac != authParameters)
                    throw new SecurityException("SNMPv3 message authentication failed");
            }

            // Runs after the MAC check, so an answer that fails it never changes boots and time;
            // an empty engine ID leaves them as they were.
            if (engineId.Length > 0)
            {
                m_engineBoots = boots;
                m_engineTime = time;
            }

            string scopedPdu = data;
            // Tag 04 marks an encrypted scoped PDU; a plain one is already the SEQUENCE contents.
            // After decryption only the first object's contents are kept, which drops padding
            // bytes after the SEQUENCE.
            if (dataTag == 0x04)
            {
                if (string.IsNullOrEmpty(PrivKey))
                    throw new InvalidOperationException("Encrypted SNMPv3 message but no privacy key configured");
                // Uses the boots and time from this answer, not the stored ones, together with the
                // salt it carries.
                byte[] iv = BuildIV(boots, time, Util.HexStringToByteArray(privParameters));
                scopedPdu = ASN1Util.GetNextObject(Util.ByteArrayToHexString(m_conf.Decrypt(Util.HexStringToByteArray(PrivKey), iv, Util.HexStringToByteArray(data))), out tag, out length);
            }

            SnmpV3Message message = new SnmpV3Message();
            // Reads contextEngineID and skips contextName. It then opens the PDU and keeps its tag
            // as the PDU type; request-id and error-index are skipped.
            message.ContextEngineID = Util.HexStringToByteArray(ASN1Util.GetNextObject(scopedPdu, out tag, out length, out scopedPdu));
            ASN1Util.GetNextObject(scopedPdu, out tag, out length, out scopedPdu);
            byte pduTag;
            string pdu = ASN1Util.GetNextObject(scopedPdu, out pduTag, out length);
            message.PduType = (PDUType)pduTag;
            ASN1Util.GetNextObject(pdu, out tag, out length, out pdu);
            message.ErrorStatus = (ErrorStatus)ParseInteger(ASN1Util.GetNextObject(pdu, out tag, out length, out pdu));
            ASN1Util.GetNextObject(pdu, out tag, out length, out pdu);
            string varBinds = ASN1Util.GetNextObject(pdu, out tag, out length);

            message.VarBinds = new List<VarBind>();
            while (varBinds.Length > 0)
            {
                string varBind = ASN1Util.GetNextObject(varBinds, out tag, out length, out varBinds);
                VarBind item = new VarBind();
                // Only the value's contents are kept, so its tag is lost and a NULL value becomes
                // an empty array.
                item.Oid = Util.HexStringToByteArray(ASN1Util.GetNextObject(varBind, out tag, out length, out varBind));
                item.Value = Util.HexStringToByteArray(ASN1Util.GetNextObject(varBind, out tag, out length));
                message.VarBinds.Add(item);
            }

            if (message.PduType == PDUType.Report && message.VarBinds.Count > 0)
            {
                string reported = Util.ByteArrayToHexString(message.VarBinds[0].Oid);
                if (reported.Length > UsmOids.UsmStats.Length && reported.StartsWith(UsmOids.UsmStats, StringComparison.Ordinal))
                {
                    // The byte after the usmStats prefix names the counter: for an OID of
                    // 2B060106030F0101 followed by 0400, the substring is 04,
                    // usmStatsUnknownEngineIDs. Reports about other OIDs pass through.
                    UsmStats stats = (UsmStats)Convert.ToByte(reported.Substring(UsmOids.UsmStats.Length, 2), 16);
                    if (stats != UsmStats.UnknownEngineIDs && stats != UsmStats.NotInTimeWindows)
                        throw new SecurityException("SNMPv3 report usmStats" + stats);
                }
            }

            return message;
        }

        /// <summary>
        /// Encodes the OID contents as an OBJECT IDENTIFIER (tag 06).
        /// </summary>
        public static string BuildOID(string oid)
        {
            return ASN1Util.Build("06", oid);
        }

        /// <summary>
        /// Dotted OID to DER contents, e.g. "1.3.6.1" to 2B 06 01.
        /// </summary>
        public static byte[] OIDEncode(string dotName)
        {
            string[] arcs = dotName.Split('.');
            List<byte> der = new List<byte>();
            // The first two arcs share one sub-identifier, 40 * first + second, so 1.3 gives 43 =
            // 2B. At least two arcs are needed, and a non-numeric arc makes ulong.Parse throw.
            AppendSubIdentifier(der, ulong.Parse(arcs[0]) * 40 + ulong.Parse(arcs[1]));
            for (int i = 2; i < arcs.Length; i++)
            {
                AppendSubIdentifier(der, ulong.Parse(arcs[i]));
            }
            return der.ToArray();
        }

        /// <summary>
        /// DER contents to dotted OID, e.g. 2B 06 01 to "1.3.6.1".
        /// </summary>
        public static string OIDDecode(byte[] oid)
        {
            StringBuilder dotName = new StringBuilder();
            ulong subIdentifier = 0;
            bool first = true;
            foreach (byte b in oid)
            {
                // Collects 7 bits per byte until a byte without the high bit ends the
                // sub-identifier; for example, 88 37 gives 8 * 128 + 55 = 1079.
                subIdentifier = (subIdentifier << 7) | (uint)(b & 0x7F);
                if ((b & 0x80) != 0)
                    continue;

                if (first)
                {
                    // Below 80 the first sub-identifier divides by 40; otherwise the first arc is
                    // 2 and the rest goes to the second, so 1079 gives 2.999. A final byte with
                    // the high bit set is never appended.
                    ulong arc = subIdentifier < 80 ? subIdentifier / 40 : 2;
                    dotName.Append(arc).Append('.').Append(subIdentifier - arc * 40);
                    first = false;
                }
                else
                {
                    dotName.Append('.').Append(subIdentifier);
                }
                subIdentifier = 0;
            }
            return dotName.ToString();
        }

        internal static void AppendSubIdentifier(List<byte> der, ulong value)
        {
            int start = der.Count;
            // Writes the lowest 7 bits, then inserts each higher group in front with the
            // continuation bit set, giving big-endian base 128: 311 becomes 82 37, and 0 becomes a
            // single 00.
            der.Add((byte)(value & 0x7F));
            while ((value >>= 7) != 0)
            {
                der.Insert(start, (byte)(0x80 | (value & 0x7F)));
            }
        }

        /// <summary>
        /// Reads two's complement INTEGER contents.
        /// </summary>
        private static long ParseInteger(string content)
        {
            byte[] bytes = Util.HexStringToByteArray(content);
            // Starts from all ones when the first byte is negative, so the shifts sign-extend: FF
            // gives -1, 00 80 gives 128, and empty contents give 0.
            long value = bytes.Length > 0 && bytes[0] >= 0x80 ? -1 : 0;
            foreach (byte b in bytes)
            {
                value = (value << 8) | b;
            }
            return value;
        }

        private static string BuildVarBind(string oid, string value)
        {
            if (string.IsNullOrEmpty(oid))
                return string.Empty;

            // 0500 is a complete NULL element, as GET bindings use.
            return ASN1Util.BuildSequence(BuildOID(oid), value == null ? "0500" : ASN1Util.BuildOctectString(value));
        }

        private string BuildMessage(PDUType type, string varBinds, ProtocolFlags flags, uint messageId, uint maxSize, uint requestId, uint errorStatus, uint errorIndex, string contextEngineId, string contextName)
        {
            bool authenticate = (flags & ProtocolFlags.AUTHENTICATE) != 0 && !string.IsNullOrEmpty(AuthKey);
            bool encrypt = (flags & ProtocolFlags.ENCRYPT) != 0 && !string.IsNullOrEmpty(PrivKey);

            // The PDU tag is the PDUType byte, for example A3 for a SET; its body is request-id,
            // error-status, error-index and the binding list.
            string pdu = ASN1Util.Build(((byte)type).ToString("X2"),
                ASN1Util.BuildInteger(requestId) + ASN1Util.BuildInteger(errorStatus) + ASN1Util.BuildInteger(errorIndex) + ASN1Util.BuildSequence(varBinds));
            string scopedPdu = ASN1Util.BuildSequence(ASN1Util.BuildOctectString(contextEngineId ?? string.Empty), ASN1Util.BuildOctectString(contextName ?? string.Empty), pdu);

            string privParameters = string.Empty;
            if (encrypt)
            {
                // A fresh random salt per message goes out as msgPrivacyParameters. The encrypted
                // scoped PDU becomes an OCTET STRING, which is the 04 tag that AnalyseSnmpAnswer
                // looks for.
                byte[] salt = new byte[SaltLength];
                using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(salt);
                }
                privParameters = Util.ByteArrayToHexString(salt);
                byte[] encrypted = m_conf.Encrypt(Util.HexStringToByteArray(PrivKey), BuildIV(m_engineBoots, m_engineTime, salt), Util.HexStringToByteArray(scopedPdu));
                scopedPdu = ASN1Util.BuildOctectString(Util.ByteArrayToHexString(encrypted));
            }

            // A zero placeholder of the MAC's hex length, 24 characters for 12 bytes, fixes every
            // length before signing, so splicing in the real MAC changes no encoded length.
            string authParameters = authenticate ? new string('0', m_auth.MacLength * 2) : string.Empty;
            string privParametersObject = ASN1Util.BuildOctectString(privParameters);
            string usm = ASN1Util.BuildSequence(
                ASN1Util.BuildOctectString(EngineId ?? string.Empty),
                ASN1Util.BuildInteger(m_engineBoots),
                ASN1Util.BuildInteger(m_engineTime),
                ASN1Util.BuildOctectString(Username ?? string.Empty),
                ASN1Util.BuildOctectString(authParameters),
                privParametersObject);
            string header = ASN1Util.BuildSequence(
                ASN1Util.BuildInteger(messageId),
                ASN1Util.BuildInteger(maxSize),
                ASN1Util.BuildOctectString(((byte)flags).ToString("X2")),
                ASN1Util.BuildInteger(UserBasedSecurityModel));
            // The USM SEQUENCE is wrapped in an OCTET STRING as msgSecurityParameters. The scoped
            // PDU comes last, which the MAC offset below relies on.
            string message = ASN1Util.BuildSequence(ASN1Util.BuildInteger(Version3), header, ASN1Util.BuildOctectString(usm), scopedPdu);

            if (authenticate)
            {
                // Counting back past the scoped PDU, the salt object and the placeholder finds
                // where the MAC contents start; the MAC is taken over the message with zeros in
                // that place.
                int authStart = message.Length - scopedPdu.Length - privParametersObject.Length - authParameters.Length;
                byte[] mac = m_auth.ComputeMac(Util.HexStringToByteArray(AuthKey), Util.HexStringToByteArray(message));
                message = message.Substring(0, authStart) + Util.ByteArrayToHexString(mac) + message.Substring(authStart + authParameters.Length);
            }
            return message;
        }

        /// <summary>
        /// AES: engine boots, engine time and salt (RFC 3826); 8-byte block ciphers: the salt.
        /// </summary>
        private byte[] BuildIV(uint boots, uint time, byte[] salt)
        {
            // DES and triple DES have 8-byte blocks, so the salt alone is the IV.
            if (m_conf.BlockSize == SaltLength)
                return salt;

            // For AES the 16 bytes are boots and time, each big-endian, then the salt: boots 1 and
            // time 258 give 00000001 00000102 followed by the 8 salt bytes.
            byte[] iv = new byte[m_conf.BlockSize];
            for (int i = 0; i < 4; i++)
            {
                iv[i] = (byte)(boots >> (24 - 8 * i));
                iv[4 + i] = (byte)(time >> (24 - 8 * i));
            }
            Array.Copy(salt, 0, iv, 8, SaltLength);
            return iv;
        }
    }
}
