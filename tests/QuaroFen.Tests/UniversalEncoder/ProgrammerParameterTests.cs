/*
 * Holds the reflective Build and Hex helpers that this class and DESFireParameterTests use, and
 * checks commands built by the legacy config card, Picopass and Seos parameter types. Build looks
 * up a non-public instance method by name on the object's runtime type and invokes it with no
 * arguments. It unwraps TargetInvocationException so that tests see the builder's own exceptions.
 * Hex renders the bytes as uppercase two-digit hex so that expectations can be written as
 * concatenated strings. One test instead parses a Picopass legacy directory through its non-public
 * constructor.
 */
using System;
using System.Linq;
using System.Reflection;
using QuaroFen.UniversalEncoder.Stubs.LegacyConfigCardProgrammer;
using QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer;
using QuaroFen.UniversalEncoder.Stubs.SeosProgrammer;
using Xunit;

namespace QuaroFen.Tests.UniversalEncoder
{
    public class ProgrammerParameterTests
    {
        /// <summary>
        /// These are three- and four-byte OIDs, so their length prefixes read 03 and 04 in the
        /// expected strings.
        /// </summary>
        private const string AuthOid = "2B0601";
        private const string NewOid = "2B060102";

        // The command builders are internal: they are reached the way the programmers call them.
        internal static byte[] Build(object parameters, string method)
        {
            try
            {
                // If the name is missing on the runtime type, GetMethod returns null and Invoke
                // fails with NullReferenceException. That exception is thrown outside the invoked
                // method, so it is not unwrapped.
                return (byte[])parameters.GetType()
                    .GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(parameters, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        internal static string Hex(byte[] data) => string.Concat(data.Select(b => b.ToString("X2")));

        [Fact]
        public void LegacyKeyChangePayloadIsCommandThenLengthPrefixedOids()
        {
            var parameters = new LegacyConfigCardKeyChangeParameters
            {
                CurrentCardDebitKeyOid = AuthOid,
                CurrentReaderDebitKeyOid = "0A0B",
                NewReaderDebitKeyOid = NewOid,
            };

            // After the command byte 03, each OID is its length followed by its bytes: 03 for
            // AuthOid, 02 for 0A0B and 04 for NewOid.
            Assert.Equal("03" + "03" + AuthOid + "02" + "0A0B" + "04" + NewOid, Hex(Build(parameters, "BuildPayload")));
        }

        [Fact]
        public void PicopassKeyChangeSendsOneByteForEachField()
        {
            var parameters = new PicopassKeyChangeParameters
            {
                Book = PicopassBookIndex.Book_1,
                Page = PicopassPageIndex.Page_2,
                IsDebit = true,
                CurrentMediaAuthenitcationKeyOID = AuthOid,
                NewMediaAuthenicationKeyOID = NewOid,
            };

            // Book_1, Page_2 and IsDebit each go out as a single byte, 01 02 01, before the two
            // length-prefixed OIDs.
            Assert.Equal("0E" + "01" + "02" + "01" + "03" + AuthOid + "04" + NewOid, Hex(Build(parameters, "BuildKeyChangeBytes")));
        }

        [Fact]
        public void PicopassLegacyAppCommandCarriesPinPaddedPacAndEncryptionType()
        {
            var parameters = new PicopassWriteELBETOAppParameters
            {
                TransportAuthenticationKeyOID = AuthOid,
                EncryptionType = PicopassLegacyEncryptionType.NoEncryption,
                PIN = "12",
                PAC = new[] { true, false, true },
                ShouldOverwrite = true,
            };

            // PAC: a start bit before the three bits (1101), right-aligned in 18 bytes.
            string pac = "12" + string.Concat(Enumerable.Repeat("00", 17)) + "0D";
            // After AuthOid come the encryption byte 00, then the PIN "12" as length 02 and its
            // ASCII bytes 3132. Next is the PAC field, whose length byte 12 is 18, followed by a
            // final 00.
            Assert.Equal("0C" + "03" + AuthOid + "00" + "02" + "3132" + pac + "00", Hex(Build(parameters, "BuildCommandBytes")));
        }

        [Fact]
        public void PicopassLegacyAppCommandNeedsEncryptionKeyUnlessUnencrypted()
        {
            // EncryptionType keeps its default and EncryptionKeyOID is unset. The throw therefore
            // shows that the default is not NoEncryption.
            var parameters = new PicopassWriteELBETOAppParameters
            {
                TransportAuthenticationKeyOID = AuthOid,
                PAC = new[] { true },
            };

            var ex = Assert.Throws<ArgumentNullException>(() => Build(parameters, "BuildCommandBytes"));
            Assert.Equal("EncryptionKeyOID", ex.ParamName);
        }

        /// <summary>
        /// Each row puts the encryption code in byte 7 and the PIN byte in byte 6 of an eight-byte
        /// directory. Codes 14, 15, 17 and 16 give NONE, DES, TripleDES and NoEncryption. PIN byte
        /// E0 reads as no PIN, while E1 and DF read as a PIN.
        /// </summary>
        [Theory]
        [InlineData(0x14, 0xE0, PicopassLegacyEncryptionType.NONE, false)]
        [InlineData(0x15, 0xE1, PicopassLegacyEncryptionType.DES, true)]
        [InlineData(0x17, 0xE0, PicopassLegacyEncryptionType.TripleDES, false)]
        [InlineData(0x16, 0xDF, PicopassLegacyEncryptionType.NoEncryption, true)]
        public void PicopassLegacyDirectoryReadsEncryptionAndPin(byte encryption, byte pin, PicopassLegacyEncryptionType type, bool hasPin)
        {
            var directory = new byte[] { 0, 0, 0, 0, 0, 0, pin, encryption };

            // The constructor that takes byte[] is non-public, so it is fetched by its exact
            // parameter list and invoked with the directory array.
            var parsed = (PicopassLegacyAppDirectory)typeof(PicopassLegacyAppDirectory)
                .GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(byte[]) }, null)
                .Invoke(new object[] { directory });

            Assert.Equal(type, parsed.EncryptionType);
            Assert.Equal(hasPin, parsed.HasPIN);
        }

        [Fact]
        public void SeosReadSOStatementIsLengthPrefixedAfterTheCommand()
        {
            var parameters = new SeosReadSOParameters
            {
                ADFOid = "01",
                ADFKey0EncOid = "0203",
                ADFKey0MacOid = "04",
                ADFReadKeyOid = "05",
            };

            // The four length-prefixed OIDs take 2, 3, 2 and 2 bytes and are followed by a
            // six-byte tail. That gives 15 bytes, which is the 0F after the command byte 09.
            string statement = "0101" + "020203" + "0104" + "0105" + "000301FF0000";
            Assert.Equal("09" + "0F" + statement, Hex(Build(parameters, "ToByteArray")));
        }
    }
}
