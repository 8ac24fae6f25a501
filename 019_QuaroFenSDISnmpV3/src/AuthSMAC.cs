using System;
using System.Security.Cryptography;

namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// SMAC-96: HMAC-SHA-1 cut to its first 96 bits, as usmHMACSHAAuthProtocol (RFC 3414).
    /// </summary>
    public class AuthSMAC : IAuth
    {
        public int MacLength
        {
            get { return 12; }
        }

        public byte[] ComputeMac(byte[] key, byte[] data)
        {
            byte[] mac = new byte[MacLength];
            using (HMACSHA1 hmac = new HMACSHA1(key))
            {
                Array.Copy(hmac.ComputeHash(data), mac, MacLength);
            }
            return mac;
        }
    }
}
