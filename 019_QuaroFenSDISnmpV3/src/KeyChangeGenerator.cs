using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using QuaroFen.SDI.Snmp;

namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// Builds the SET that replaces a user's authentication and privacy keys through the
    /// usmUserAuthKeyChange and usmUserPrivKeyChange columns (RFC 3414), protected by the keys
    /// that the given SnmpV3 holds.
    /// </summary>
    public class KeyChangeGenerator
    {
        private readonly string m_newAuthKey;
        private readonly string m_newPrivKey;

        public KeyChangeGenerator(string newAuthKey, string newPrivKey)
        {
            m_newAuthKey = newAuthKey;
            m_newPrivKey = newPrivKey;
        }

        public string GenerateMessage(SnmpV3 snmpV3, string engineId, string username)
        {
            string index = OctetStringIndex(engineId) + OctetStringIndex(username);
            string varBinds =
                KeyChangeVarBind(KeyChangeOperation.usmUserAuthKeyChange, index, snmpV3.AuthKey, m_newAuthKey) +
                KeyChangeVarBind(KeyChangeOperation.usmUserPrivKeyChange, index, snmpV3.PrivKey, m_newPrivKey);
            return snmpV3.buildSnmpMessage(PDUType.SetRequest, varBinds, ProtocolFlags.AuthPriv);
        }

        private static string KeyChangeVarBind(KeyChangeOperation column, string index, string oldKey, string newKey)
        {
            string oid = UsmOids.UsmUserEntry + ((byte)column).ToString("X2") + index;
            string keyChange = KeyChange(Util.HexStringToByteArray(oldKey), Util.HexStringToByteArray(newKey));
            return ASN1Util.BuildSequence(SnmpV3.BuildOID(oid), ASN1Util.BuildOctectString(keyChange));
        }

        /// <summary>
        /// An OCTET STRING table index: its length, then one sub-identifier per byte.
        /// </summary>
        private static string OctetStringIndex(string hex)
        {
            byte[] bytes = Util.HexStringToByteArray(hex);
            List<byte> der = new List<byte>();
            SnmpV3.AppendSubIdentifier(der, (ulong)bytes.Length);
            foreach (byte b in bytes)
            {
                SnmpV3.AppendSubIdentifier(der, b);
            }
            return Util.ByteArrayToHexString(der.ToArray());
        }

        /// <summary>
        /// KeyChange value of RFC 3414 section 5 with SHA-1: random || delta, where each digest of
        /// (previous digest or old key || random) is XORed onto the next piece of the new key.
        /// </summary>
        private static string KeyChange(byte[] oldKey, byte[] newKey)
        {
            byte[] random = new byte[newKey.Length];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(random);
            }

            byte[] delta = new byte[newKey.Length];
            byte[] temp = oldKey;
            using (SHA1 sha1 = SHA1.Create())
            {
                for (int offset = 0; offset < newKey.Length; offset += temp.Length)
                {
                    byte[] input = new byte[temp.Length + random.Length];
                    Array.Copy(temp, input, temp.Length);
                    Array.Copy(random, 0, input, temp.Length, random.Length);
                    temp = sha1.ComputeHash(input);
                    for (int i = 0; i < temp.Length && offset + i < newKey.Length; i++)
                    {
                        delta[offset + i] = (byte)(temp[i] ^ newKey[offset + i]);
                    }
                }
            }
            return Util.ByteArrayToHexString(random) + Util.ByteArrayToHexString(delta);
        }
    }
}
