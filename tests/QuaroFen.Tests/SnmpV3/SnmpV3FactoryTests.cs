/*
 * Checks that AuthFactory and ConfFactory hand out working MAC and cipher objects for each known
 * algorithm id, and null for unknown ids. Also checks how RevESnmpIdentity answers identity
 * lookups. The MAC cases compare ComputeMac's whole output with truncated reference values. The
 * cipher cases encrypt, compare the start of the output with a reference, and decrypt back to the
 * plaintext.
 */
using System.Linq;
using QuaroFen.SDI.SnmpV3;
using QuaroFen.SDI.SnmpV3.Identity;
using Xunit;

namespace QuaroFen.Tests.SnmpV3
{
    /// <summary>
    /// AuthFactory and ConfFactory on published test vectors, and the identity lookup rules.
    /// </summary>
    public class SnmpV3FactoryTests
    {
        /// <summary>
        /// A 16-byte AES key shared by the OMAC and AES cases.
        /// </summary>
        private const string Rfc4493Key = "2B7E151628AED2A6ABF7158809CF4F3C";

        /// <summary>
        /// OMAC: RFC 4493 examples 1-4 (empty, one block, partial last block, four blocks), first
        /// 96 bits. SMAC: RFC 2202 HMAC-SHA-1 test case 5, HMAC-SHA-1-96.
        /// </summary>
        [Theory]
        [InlineData(AuthFactory.OMAC, Rfc4493Key, "", "BB1D6929E95937287FA37D12")]
        [InlineData(AuthFactory.OMAC, Rfc4493Key, "6BC1BEE22E409F96E93D7E117393172A", "070A16B46B4D4144F79BDD9D")]
        [InlineData(AuthFactory.OMAC, Rfc4493Key, "6BC1BEE22E409F96E93D7E117393172AAE2D8A571E03AC9C9EB76FAC45AF8E5130C81C46A35CE411", "DFA66747DE9AE63030CA3261")]
        [InlineData(AuthFactory.OMAC, Rfc4493Key, "6BC1BEEC874CB3F7CCA49BA3AE16D9B7358706D98BF53687969C79338BAB1564019C83D5B9A9DA7148AC36AD7331CD12955E7AAA6F0E0F01386399686E72A4AB", "51F0BEBF7E3B9D92FC497417")]
        [InlineData(AuthFactory.SMAC, "0C0C0C0C0C0C0C0C0C0C0C0C0C0C0C0C0C0C0C0C", "546573742057697468205472756E636174696F6E", "4C1A03424B55E07FE7F27BE1")]
        public void AuthenticationMacMatchesVector(byte algoId, string key, string data, string mac)
        {
            IAuth auth = AuthFactory.getInstance(algoId);

            // Each expected MAC is 24 hex digits, so ComputeMac must return exactly 12 bytes: the
            // truncated MAC, not the full 16 or 20.
            Assert.Equal(mac, Util.ByteArrayToHexString(auth.ComputeMac(Util.HexStringToByteArray(key), Util.HexStringToByteArray(data))));
        }

        /// <summary>
        /// AES: SP 800-38A F.1.1 (ECB) and F.2.1 (CBC) first block. DES: FIPS 81 CBC example.
        /// Triple DES: SP 800-67 three-key example, first block (CBC with a zero IV).
        /// </summary>
        [Theory]
        [InlineData(ConfFactory.AES_ECB, Rfc4493Key, "000102030405060708090A0B0C0D0E0F", "6BC1BEE22E409F96E93D7E117393172A", "3AD77BB40D7A3660A89ECAF32466EF97")]
        [InlineData(ConfFactory.AES_CBC, Rfc4493Key, "000102030405060708090A0B0C0D0E0F", "6BC1BEE22E409F96E93D7E117393172A", "7649ABAC8119B246CEE98E9B12E9197D")]
        [InlineData(ConfFactory.DES_CBC, "0123456789ABCDEF", "1234567890ABCDEF", "4E6F77206973207468652074696D6520666F7220616C6C20", "E5C7CDDE872BF27C43E934008C389C0F683788499A7C05F6")]
        [InlineData(ConfFactory.DES3_CBC, "0123456789ABCDEF23456789ABCDEF01456789ABCDEF0123", "0000000000000000", "54686520717566636B2062726F776E20666F78206A756D70", "A826FD8CE53B855F")]
        public void CipherMatchesVector(byte algoId, string key, string iv, string plain, string cipherPrefix)
        {
            IConf conf = ConfFactory.getInstance(algoId);
            byte[] keyBytes = Util.HexStringToByteArray(key);
            byte[] ivBytes = Util.HexStringToByteArray(iv);

            byte[] encrypted = conf.Encrypt(keyBytes, ivBytes, Util.HexStringToByteArray(plain));

            // Only a prefix is compared: one 16-byte block for AES, the first 8-byte block of the
            // 24-byte triple DES output, and all 24 bytes for DES. Any bytes after it, such as
            // padding, are not checked.
            Assert.StartsWith(cipherPrefix, Util.ByteArrayToHexString(encrypted));
            // The round trip must give back exactly the plaintext, so any padding added by Encrypt
            // has to be removed again by Decrypt.
            Assert.Equal(plain, Util.ByteArrayToHexString(conf.Decrypt(keyBytes, ivBytes, encrypted)));
        }

        [Fact]
        public void UnknownAlgorithmIdGivesNull()
        {
            // Ids 2 and 4 name no algorithm in either factory, and getInstance answers null
            // instead of throwing.
            Assert.Null(AuthFactory.getInstance(2));
            Assert.Null(ConfFactory.getInstance(4));
        }

        [Fact]
        public void RevEMapsLoaderUsernameAndLacksEngineIds()
        {
            var identity = new RevESnmpIdentity();

            // The loader root username resolves to RevESnmpIdentity's loader admin username.
            // Engine IDs are absent: HasIdentityValue reports that without throwing, and
            // GetIdentityValue throws with the requested type in ValueType.
            Assert.Equal(RevESnmpIdentity.SnmpLoaderAdminUsername, identity.GetIdentityValue(SnmpIdentityValueType.SnmpLoaderRootUsername));
            Assert.False(identity.HasIdentityValue(SnmpIdentityValueType.ElbetoAdminEngineId));
            var ex = Assert.Throws<SnmpIdentityValueNotFoundException>(() => identity.GetIdentityValue(SnmpIdentityValueType.SnmpLoaderRootEngineId));
            Assert.Equal(SnmpIdentityValueType.SnmpLoaderRootEngineId, ex.ValueType);
        }
    }
}
