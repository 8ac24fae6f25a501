/*
 * Checks how CardPrinter turns codes into texts: a known error code gives the desc, cause and
 * resolve texts of its string ID, an unknown one gives the general texts with the code appended to
 * the description and a false result, and a status is looked up in the job table first, then in
 * the device table.
 */
using Model_HDP6600;
using Xunit;

namespace HDP6600.Tests.Model
{
    public class CardPrinterStringsTests
    {
        [Fact]
        public void GetErrorString_KnownCode_GivesTheTextsOfItsStringId()
        {
            var printer = new CardPrinter();

            Assert.True(printer.GetErrorString(197, out var desc, out var cause, out var resolve));

            Assert.Equal("Event_DeniedAccess_desc", desc);
            Assert.Equal("Event_DeniedAccess_cause", cause);
            Assert.Equal("Event_DeniedAccess_resolve", resolve);
        }

        [Fact]
        public void GetErrorString_UnknownCode_GivesTheGeneralTextsWithTheCode()
        {
            var printer = new CardPrinter();

            Assert.False(printer.GetErrorString(999, out var desc, out var cause, out var resolve));

            // Only the description carries the unknown code, in parentheses.
            Assert.Equal("Event_General_desc (999)", desc);
            Assert.Equal("Event_General_cause", cause);
            Assert.Equal("Event_General_resolve", resolve);
        }

        [Theory]
        [InlineData(34, true, "Event_printing_desc")] // job status table
        [InlineData(32, true, "Event_ready_desc")]    // device status table only
        [InlineData(99, false, "")]                   // in neither table
        public void GetStatusString_LooksUpTheJobTableThenTheDeviceTable(int status, bool found, string expected)
        {
            var printer = new CardPrinter();

            // A status found in neither table gives false and an empty description, not null.
            Assert.Equal(found, printer.GetStatusString(status, out var desc));
            Assert.Equal(expected, desc);
        }
    }
}
