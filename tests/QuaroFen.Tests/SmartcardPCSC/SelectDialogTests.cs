using System.Linq;
using System.Windows.Forms;
using QuaroFen.Smartcard.PCSC;
using Xunit;

namespace QuaroFen.Tests.SmartcardPCSC
{
    public class SelectDialogTests
    {
        [Theory]
        // In the PC/SC stand-in's readers (winscard.json) only the SAM reader holds a card when the
        // list is made.
        [InlineData("readerWithCardsButton", new[] { "ELBETO Omnikey 5427 CK SC 0" })]
        [InlineData("allReadersButton", new[] { "ELBETO Omnikey 5022 CL 0", "ELBETO Omnikey 5427 CK SC 0", "OMNIKEY 5321 RFID 0" })]
        public void EachReaderOptionListsTheReadersItNames(string option, string[] readers)
        {
            using (var dialog = new SelectDialog())
            {
                ((RadioButton)dialog.Controls.Find(option, true)[0]).PerformClick();

                var list = (ComboBox)dialog.Controls.Find("readerList", true)[0];
                Assert.Equal(readers, list.Items.Cast<string>().ToArray());
            }
        }
    }
}
