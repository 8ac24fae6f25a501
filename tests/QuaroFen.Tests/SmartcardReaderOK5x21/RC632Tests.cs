/*
 * Opens the RC632 front end of an OK5x21 reader by name through the PC/SC layer and checks that it
 * comes up in ICAO test mode. It also checks that leaving and re-entering test mode shows in
 * IsTestModeActivated, and that an unattached reader name gives null. The usings nest, so the
 * reader is disposed before its PCSC object.
 */
using QuaroFen.Smartcard.PCSC;
using QuaroFen.Smartcard.Reader.OK5x21;
using Xunit;

namespace QuaroFen.Tests.SmartcardReaderOK5x21
{
    public class RC632Tests
    {
        [Fact]
        public void TheFrontEndOfAnOK5x21ReaderOpensInTestMode()
        {
            // The PC/SC stand-in's OK5x21 reader (winscard.json) answers from ok5x21.json.
            RC632 rc632 = RC632.GetRC632Reader("OMNIKEY 5321 RFID 0");

            Assert.NotNull(rc632);
            using (PCSC pcsc = rc632.PCSC)
            using (rc632)
            {
                rc632.DriverRecoveryTime = 0;
                Assert.Equal("OMNIKEY 5321 RFID 0", rc632.ReaderName);
                Assert.True(rc632.IsTestModeActivated);
            }
        }

        [Fact]
        public void TestModeThatWasLeftIsEnteredAgain()
        {
            RC632 rc632 = RC632.GetRC632Reader("OMNIKEY 5321 RFID 0");

            using (PCSC pcsc = rc632.PCSC)
            using (rc632)
            {
                rc632.DriverRecoveryTime = 0;

                rc632.DeactivateICAOTestMode();
                // The flag must clear here, so the next assertion proves a real re-entry and not a
                // mode that was never left.
                Assert.False(rc632.IsTestModeActivated);

                rc632.ReactivateICAOTestMode();
                Assert.True(rc632.IsTestModeActivated);
            }
        }

        [Fact]
        public void AnRfidReaderThatIsNotAttachedHasNoFrontEnd()
        {
            // No reader of this name is attached, so the lookup returns null instead of throwing.
            Assert.Null(RC632.GetRC632Reader("OMNIKEY 5321 RFID 1"));
        }
    }
}
