// Part of the stand-in for the backend servers: builds the SNMP messages the RFP microservice and
// device management hand to the app for the reader. Each is a BER SNMPv3 message without
// authentication or privacy (msgFlags reportable only) carrying one SetRequest with one varbind:
// the OID (its DER content bytes given as hex) set to an OCTET STRING value.
// Also the Seos key configuration value (sets of seven length-prefixed fields) and the key
// reference ADF OIDs, which the oidInfo lookup decodes back into dot-delimited names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Backend
{
    internal static class SnmpMessages
    {
        public const string SeosPacsConfigurationOid = "030107020205";
        public const string SeosAdminConfigurationOid = "030107020E00";

        /// <summary>ADF OID prefixes of soft (provisioned) and hard (issued) key references; the reference's ASCII follows.</summary>
        public const string SoftKeyAdfPrefix = "2B0601040181E43801010201180102";
        public const string HardKeyAdfPrefix = "2B0601040181E43801010201180103";

        private static int messageId;

        public static string BuildSet(string engineIdHex, string userName, string oidHex, string valueHex)
        {
            var id = System.Threading.Interlocked.Increment(ref messageId);
            var engineId = FromHex(engineIdHex ?? string.Empty);
            var user = IsHex(userName) ? FromHex(userName) : Encoding.UTF8.GetBytes(userName ?? string.Empty);

            var header = Tlv(0x30, Integer(id), Integer(65507), Tlv(0x04, new byte[] { 0x04 }), Integer(3));
            var usm = Tlv(0x30, Tlv(0x04, engineId), Integer(0), Integer(0), Tlv(0x04, user), Tlv(0x04), Tlv(0x04));
            var varbind = Tlv(0x30, Tlv(0x06, FromHex(oidHex)), Tlv(0x04, FromHex(valueHex ?? string.Empty)));
            var pdu = Tlv(0xA3, Integer(id), Integer(0), Integer(0), Tlv(0x30, varbind));
            var scopedPdu = Tlv(0x30, Tlv(0x04, engineId), Tlv(0x04), pdu);
            var message = Tlv(0x30, Integer(3), header, Tlv(0x04, usm), scopedPdu);
            return ToHex(message);
        }

        /// <summary>The ADF OID of a key reference, e.g. MOB0001 soft.</summary>
        public static string KeyAdfOid(string reference, bool soft)
        {
            return (soft ? SoftKeyAdfPrefix : HardKeyAdfPrefix) + ToHex(Encoding.ASCII.GetBytes(reference.ToUpperInvariant()));
        }

        /// <summary>The dot-delimited name of a key reference ADF OID, or null for an OID this service does not know.</summary>
        public static string NameOfAdfOid(string oidHex)
        {
            oidHex = (oidHex ?? string.Empty).ToUpperInvariant();
            bool soft = oidHex.StartsWith(SoftKeyAdfPrefix, StringComparison.Ordinal);
            bool hard = oidHex.StartsWith(HardKeyAdfPrefix, StringComparison.Ordinal);
            if (!soft && !hard)
                return null;
            var tail = oidHex.Substring(SoftKeyAdfPrefix.Length);
            if (tail.Length == 0 || !IsHex(tail))
                return null;
            var reference = Encoding.ASCII.GetString(FromHex(tail)).ToLowerInvariant();
            return (soft ? "quarofen.seos.soft." : "quarofen.sio.") + reference;
        }

        /// <summary>Splits a Seos configuration value into its sets; null when it is not well formed.</summary>
        public static List<string[]> ParseConfigSets(string valueHex)
        {
            var sets = new List<string[]>();
            if (string.IsNullOrEmpty(valueHex) || valueHex == "00")
                return sets;
            if (!IsHex(valueHex))
                return null;
            var b = FromHex(valueHex);
            int i = 0;
            while (i < b.Length)
            {
                var fields = new string[7];
                for (int f = 0; f < 7; f++)
                {
                    if (i >= b.Length || b[i] > b.Length - i - 1)
                        return null;
                    fields[f] = ToHex(b.Skip(i + 1).Take(b[i]).ToArray());
                    i += b[i] + 1;
                }
                sets.Add(fields);
            }
            return sets;
        }

        public static string[] SoftKeySet(string reference)
        {
            var adf = KeyAdfOid(reference, true);
            return new[] { adf, adf + "01", adf + "02", adf + "03", adf + "04", "01", "00" };
        }

        public static string BuildConfigSets(IEnumerable<string[]> sets)
        {
            var sb = new StringBuilder();
            foreach (var set in sets)
                foreach (var field in set)
                    sb.Append((field.Length / 2).ToString("X2")).Append(field);
            return sb.ToString();
        }

        public static bool IsHex(string s)
        {
            return !string.IsNullOrEmpty(s) && s.Length % 2 == 0 && s.All(Uri.IsHexDigit);
        }

        public static byte[] FromHex(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        public static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        private static byte[] Integer(long value)
        {
            var bytes = new List<byte>();
            do
            {
                bytes.Insert(0, (byte)(value & 0xFF));
                value >>= 8;
            } while (value != 0);
            if ((bytes[0] & 0x80) != 0)
                bytes.Insert(0, 0);
            return Tlv(0x02, bytes.ToArray());
        }

        private static byte[] Tlv(byte tag, params byte[][] parts)
        {
            var content = parts.SelectMany(p => p).ToArray();
            using (var ms = new MemoryStream())
            {
                ms.WriteByte(tag);
                if (content.Length < 0x80)
                {
                    ms.WriteByte((byte)content.Length);
                }
                else
                {
                    var len = new List<byte>();
                    for (int n = content.Length; n > 0; n >>= 8)
                        len.Insert(0, (byte)(n & 0xFF));
                    ms.WriteByte((byte)(0x80 | len.Count));
                    ms.Write(len.ToArray(), 0, len.Count);
                }
                ms.Write(content, 0, content.Length);
                return ms.ToArray();
            }
        }
    }
}
