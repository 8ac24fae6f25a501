/*
 * Checks BasicAccessControl against a known worked example. ComputeStaticKeys derives the
 * encryption and MAC keys from the MRZ. In an authenticated session, PrepareSecureAPDU wraps a
 * plain command into a secure messaging APDU. DecipherAnswer checks an answer's MAC, returns its
 * status word and outputs the decrypted data. The session is set up by writing the fields directly
 * instead of running the card handshake. The expected values assume the counter SSC advances with
 * each wrapped command and each checked answer, so the calls must alternate in the example's
 * order.
 */
using System;
using QuaroFen.Smartcard.Cryptography.SecureMessaging;
using Xunit;

namespace QuaroFen.Tests.SmartcardCryptography
{
    /// <summary>
    /// The worked example of ICAO Doc 9303 (Basic Access Control and secure messaging).
    /// </summary>
    public class BasicAccessControlTests
    {
        // Two MRZ lines of 44 characters; document number, birth and expiry dates with their
        // check digits sit at 44-53, 57-63 and 65-71.
        private const string Mrz =
            "P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<" +
            "L898902C<3UTO6908061F9406236ZE184226B<<<<<14";

        [Fact]
        public void StaticKeysComeFromTheMrz()
        {
            var bac = new BasicAccessControl();

            bac.ComputeStaticKeys(Mrz);

            Assert.Equal("AB94FCEDF2664EDFB9B291F85D7F77F2", Util.ByteArrayToHexString(bac.StaticEncKey));
            Assert.Equal("7862D9ECE03C1BCD4D77089DCF131442", Util.ByteArrayToHexString(bac.StaticMacKey));
            // Computing the static keys moves State to StaticKeysInitialized; nothing beyond that
            // stage is reached.
            Assert.Equal(BasicAccessControlState.StaticKeysInitialized, bac.State);
        }

        /// <summary>
        /// Puts a new object straight into the state mutual authentication leaves: session keys,
        /// the SSC start value and MutualAuthenticationDone. Each test gets its own object, so one
        /// test's counter never affects another.
        /// </summary>
        private static BasicAccessControl AuthenticatedSession()
        {
            var bac = new BasicAccessControl();
            bac.SessionEncKey = Util.HexStringToByteArray("979EC13B1CBFE9DCD01AB0FED307EAE5");
            bac.SessionMacKey = Util.HexStringToByteArray("F1CB1F1FB5ADF208806B89DC579DC1F8");
            bac.SSC = Util.HexStringToByteArray("887022120C06C226");
            bac.State = BasicAccessControlState.MutualAuthenticationDone;
            return bac;
        }

        [Fact]
        public void SecureMessagingProtectsCommandsAndChecksAnswers()
        {
            var bac = AuthenticatedSession();
            // With both flags set, the command data goes out encrypted in an 87 object and an 8E
            // object carries the MAC. The class byte 00 becomes 0C in the wrapped command.
            var mode = SecureMessagingMode.Encrypt | SecureMessagingMode.Sign;
            string data;

            // SELECT EF.COM
            Assert.Equal("0CA4020C158709016375432908C044F68E08BF8B92D635FF24F800",
                bac.PrepareSecureAPDU(mode, "00A4020C", "011E"));
            // This answer holds only the status object 99 02 9000 and its 8E MAC, so the returned
            // data is empty.
            Assert.Equal("9000", bac.DecipherAnswer("990290008E08FA855A5D4C50A8ED", out data));
            Assert.Equal(string.Empty, data);

            // READ BINARY of the first four bytes
            Assert.Equal("0CB000000D9701048E08ED6705417E96BA5500",
                bac.PrepareSecureAPDU(mode, "00B00000", "", 4));
            // READ BINARY asks for four bytes through a 97 01 04 object. The answer's 87 object
            // holds the encrypted data, which DecipherAnswer returns in clear.
            Assert.Equal("9000", bac.DecipherAnswer("8709019FF0EC34F9922651990290008E08AD55CC17140B2DED", out data));
            Assert.Equal("60145F01", data);
        }

        [Fact]
        public void AnswerWithWrongMacIsRefused()
        {
            var bac = AuthenticatedSession();
            string data;
            bac.PrepareSecureAPDU(SecureMessagingMode.Encrypt | SecureMessagingMode.Sign, "00A4020C", "011E");

            // Only the last MAC byte differs from the accepted answer (ED to EE). The base
            // Exception type is thrown, which Assert.Throws requires exactly.
            var e = Assert.Throws<Exception>(() => bac.DecipherAnswer("990290008E08FA855A5D4C50A8EE", out data));
            Assert.Contains("MAC authentication failed", e.Message);
        }

        [Fact]
        public void SecureApduNeedsMutualAuthentication()
        {
            var bac = new BasicAccessControl();
            bac.ComputeStaticKeys(Mrz);

            // Static keys alone leave State short of MutualAuthenticationDone, and
            // PrepareSecureAPDU refuses with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => bac.PrepareSecureAPDU(SecureMessagingMode.Encrypt, "00A4020C", "011E"));
        }
    }
}
