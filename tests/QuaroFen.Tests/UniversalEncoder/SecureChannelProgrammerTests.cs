using System;
using System.IO;
using System.Security.Cryptography;
using Card;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.UniversalEncoder.Stubs.DESFireProgrammer;
using Xunit;

namespace QuaroFen.Tests.UniversalEncoder
{
    /// <summary>
    /// An encoder programmer over the AES secure channel to the SAM (the card stand-in with
    /// sam.json, whose master key for reference 86 is 4041...4F), joined as a caller joins it.
    /// </summary>
    public class SecureChannelProgrammerTests
    {
        private static DESFireProgrammer Programmer(string masterKey)
        {
            var sam = new ArtemisSam(new CardStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sam.json")));
            return new DESFireProgrammer(sam) { SecureChannelMasterKey = masterKey };
        }

        [Fact]
        public void ProgrammerReadsTheCardThroughTheSecureChannel()
        {
            using (DESFireProgrammer programmer = Programmer("404142434445464748494A4B4C4D4E4F"))
            {
                programmer.StartSecureSession();

                Assert.Equal("04A224C2155E80", programmer.GetUid());
                Assert.Equal(2752, programmer.FreeMem());
            }
        }

        [Fact]
        public void WrongMasterKeyFailsTheSamAuthentication()
        {
            DESFireProgrammer programmer = Programmer("00112233445566778899AABBCCDDEEFF");

            var error = Assert.Throws<CryptographicException>(() => programmer.StartSecureSession());
            Assert.Contains("server authentication failed", error.Message);
        }
    }
}
