/*
 * Checks the byte commands that DESFire parameter objects build, using the shared reflective Build
 * and Hex helpers of ProgrammerParameterTests. Those helpers unwrap exceptions thrown inside the
 * builder. Each test fills one parameter type, calls its non-public GetBytes or ConvertToBytes,
 * and compares the hex with an expectation assembled by hand. In these expectations an OID always
 * appears as a length byte followed by its bytes, and bit arrays appear as a pad count followed by
 * the packed bits. One test checks that a missing media application key is refused.
 */
using System;
using System.Linq;
using System.Reflection;
using QuaroFen.Smartcard.CardEdge.DESfire;
using QuaroFen.UniversalEncoder.Stubs.DESFireProgrammer;
using Xunit;

namespace QuaroFen.Tests.UniversalEncoder
{
    public class DESFireParameterTests
    {
        private static byte[] Build(object parameters, string method) => ProgrammerParameterTests.Build(parameters, method);

        private static string Hex(byte[] data) => ProgrammerParameterTests.Hex(data);

        [Fact]
        public void KeyChangeSendsTheNewKeyBlockBeforeTheCurrentKeyBlock()
        {
            var parameters = new DESFireKeyChangeParameters
            {
                KeyNum = DESfireKeyId.Key02,
                IsAes = true,
                AesKeyVersion = 0x10,
                PiccMasterKeyAlgo = DESfireKeyAlgorithm.AES,
                DivAlgoForNewKey = DESFireKeyDiversificationAlgorithm.ALG_NXP_AV1_AES128,
                NewKeyOid = "2B0601",
                DivAlgoForCurrentKey = DESFireKeyDiversificationAlgorithm.ALG_NIST_SENC_HMAC,
                CurrentKeyOid = "0A0B",
            };

            // The new key's OID 2B0601 goes out as 03 2B0601 and the current key's 0A0B as 02
            // 0A0B, so the new-key block comes first. The bytes before them include the key number
            // 02, 01 for IsAes and the key version 10.
            Assert.Equal("03" + "02" + "01" + "10" + "80" + "04" + "03" + "2B0601" + "05" + "02" + "0A0B",
                Hex(Build(parameters, "GetBytes")));
        }

        [Fact]
        public void CreateApplicationPacksTheKeySettingsIntoTheLastByte()
        {
            var parameters = new DESFireCreateApplicationParameters
            {
                Aid = 0x00D3494F,
                AppMasterSettings = new DESfireAppMasterKeySettings { ChangeKey = DESfireKeyId.Key01, AllowDirListAccessWithoutAuth = false },
                CreateAppKeySettings = new DESFireCreateAppKeySettings { AppCryptoMethod = DESfireCryptoMethod.KEY_AES, SupportIsoFileIds = true, NumKeys = 5 },
            };

            // Master settings: key 1 in the high nibble, every flag but dir listing; key
            // settings: AES (2) << 6 | ISO file ids | 5 keys.
            Assert.Equal("05" + "00D3494F" + "1D" + "A5", Hex(Build(parameters, "GetBytes")));
        }

        [Fact]
        public void CreateSOApplicationSendsThreeAidBytesAndFourLengthPrefixedKeys()
        {
            var parameters = new DESFireCreateSOApplicationParameters
            {
                AID = 0x00D3494F,
                MediaAppKey0OID = "01",
                MediaAppKey1OID = "0203",
                MediaAppKey2OID = "04",
                MediaAppKey3OID = "050607",
            };

            // The AID 00D3494F goes out as only its low three bytes, D3494F. Each of the four OIDs
            // is a length byte followed by its bytes, for example 0203 becomes 02 0203.
            Assert.Equal("16" + "D3494F" + "0101" + "020203" + "0104" + "03050607", Hex(Build(parameters, "GetBytes")));
        }

        [Fact]
        public void KeyRollingSendsCurrentThenNewKeysThenSOFieldsThenTheCardsCredentials()
        {
            // Every key OID here is one byte, so each key field reads as 01 followed by its value,
            // which makes the order of the fields easy to follow in the expected hex.
            var parameters = new DESFireKeyRollingParameters
            {
                AID = 0x00D3494F,
                CurrentMediaAppKey0OID = "10", CurrentMediaAppKey1OID = "11",
                CurrentMediaAppKey2OID = "12", CurrentMediaAppKey3OID = "13",
                NewMediaAppKey0OID = "20", NewMediaAppKey1OID = "21",
                NewMediaAppKey2OID = "22", NewMediaAppKey3OID = "23",
                SOEncryptionKeyOID = "30",
                ObjectIdentifier = "3132",
            };
            // The programmer puts the credentials read from the card here before building.
            typeof(DESFireKeyRollingParameters)
                .GetMethod("SetRollingBitfield", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(parameters, new object[] { new[] { true, false, true, true, false, false, false, false, true, true } });

            // Ten bits: a pad count of 6, then the bits packed from the first bit on (B0 C0).
            Assert.Equal("22" + "D3494F" + "0110" + "0111" + "0112" + "0113" + "0120" + "0121" + "0122" + "0123"
                + "0130" + "023132" + "03" + "06B0C0", Hex(Build(parameters, "GetBytes")));
        }

        /// <summary>
        /// The test runs once per overwrite setting. The first byte of the command is the
        /// operation, PersonalizeMedia when overwriting and PersonalizeMediaNoOverwrite when not.
        /// </summary>
        [Theory]
        [InlineData(true, DESFireOperation.PersonalizeMedia)]
        [InlineData(false, DESFireOperation.PersonalizeMediaNoOverwrite)]
        public void WriteSOCommandDependsOnOverwriteAndCarriesThePaddedPac(bool overwrite, DESFireOperation operation)
        {
            // ObjectIdentifier 0B0C goes out as 02 0B0C. The PAC field 0203D0 starts with a length
            // of 02, which covers the pad-count byte and the single packed byte.
            var parameters = new DESFireWriteSOParameters
            {
                SOEncryptionKeyOID = "0A",
                ObjectIdentifier = "0B0C",
                PAC = new[] { true, true, false, true, false },
                ShouldOverwrite = overwrite,
                MediaAppKey0OID = "0D",
            };

            // Default AID (0): three zero bytes. PAC: 5 bits, a pad count of 3, then D0.
            Assert.Equal(((byte)operation).ToString("X2") + "000000" + "010A" + "020B0C" + "0203D0" + "010D",
                Hex(Build(parameters, "ConvertToBytes")));
        }

        [Fact]
        public void WriteSOCommandNeedsTheMediaApplicationKey()
        {
            // Only MediaAppKey0OID is left unset, so the failure can only come from that key. The
            // ParamName checked is the text the builder passes, MediaApp0KeyOID, not the
            // property's name.
            var parameters = new DESFireWriteSOParameters
            {
                SOEncryptionKeyOID = "0A",
                ObjectIdentifier = "0B",
                PAC = new[] { true },
            };

            // Build unwraps TargetInvocationException, so Assert.Throws sees the
            // ArgumentNullException itself.
            var ex = Assert.Throws<ArgumentNullException>(() => Build(parameters, "ConvertToBytes"));
            Assert.Equal("MediaApp0KeyOID", ex.ParamName);
        }
    }
}
