/*
 * Builds the CleanPrinter and CalibrateSensors screens for given lamination modules and checks, by
 * page name and order, which tabs their tab control shows.
 */
using System.Linq;
using System.Windows.Forms;
using HDP6600.DriverUI.dvm;
using HDP6600.DriverUI.utl.PrinterControls;
using Xunit;

namespace HDP6600.Tests.PrinterControls
{
    public class ViewSetupTests
    {
        private static PrinterProperties Properties(bool lam1, bool lam2)
        {
            var props = new PrinterProperties { PrinterName = "HDP6600 Card Printer" };
            props.DeviceConfig.LaminationModule1 = lam1;
            props.DeviceConfig.LaminationModule2 = lam2;
            return props;
        }

        private static string ShownTabs(Control control)
        {
            // The XtraTabControl stub is a TabControl, so OfType finds it; typed as TabControl,
            // TabPages here is the base collection, which holds only the visible pages in the
            // order they were added.
            var tabs = control.Controls.OfType<TabControl>().Single();
            return string.Join(",", tabs.TabPages.Cast<TabPage>().Select(p => p.Name));
        }

        /// <summary>
        /// Either module is enough: here the laminator tab appears with module 2 alone.
        /// </summary>
        [Theory]
        [InlineData(false, false, "xtraTabPage_cardPath,xtraTabPage_filmRoller")]
        [InlineData(false, true, "xtraTabPage_cardPath,xtraTabPage_filmRoller,xtraTabPage_laminator")]
        public void CleanPrinter_ShowsTheLaminatorTabOnlyWithALaminationModule(bool lam1, bool lam2, string shown)
        {
            using (var control = new CleanPrinter())
            {
                Assert.True(control.InitializeView(Properties(lam1, lam2)));

                Assert.Equal(shown, ShownTabs(control));
            }
        }

        /// <summary>
        /// Here module 1 alone brings the laminator tab.
        /// </summary>
        [Theory]
        [InlineData(false, false, "xtraTabPageCalRibbon,xtraTabPageCalFilm")]
        [InlineData(true, false, "xtraTabPageCalRibbon,xtraTabPageCalFilm,xtraTabPageCalLam")]
        public void CalibrateSensors_ShowsTheLaminatorTabOnlyWithALaminationModule(bool lam1, bool lam2, string shown)
        {
            using (var control = new CalibrateSensors())
            {
                Assert.True(control.InitializeView(Properties(lam1, lam2)));

                Assert.Equal(shown, ShownTabs(control));
            }
        }
    }
}
