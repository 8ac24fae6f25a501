/*
 * Computes OMAC-96 with BouncyCastle: a CMac over a fresh AesEngine, asked for MacLength * 8 = 96
 * bits, so DoFinal fills exactly the 12-byte buffer. The key must be an AES key length.
 */
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// OMAC-96: AES OMAC1 (AES-CMAC, RFC 4493) cut to its first 96 bits.
    /// </summary>
    public class AuthOMAC : IAuth
    {
        public int MacLength
        {
            get { return 12; }
        }

        public byte[] ComputeMac(byte[] key, byte[] data)
        {
            CMac cmac = new CMac(new AesEngine(), MacLength * 8);
            cmac.Init(new KeyParameter(key));
            cmac.BlockUpdate(data, 0, data.Length);
            byte[] mac = new byte[MacLength];
            cmac.DoFinal(mac, 0);
            return mac;
        }
    }
}
