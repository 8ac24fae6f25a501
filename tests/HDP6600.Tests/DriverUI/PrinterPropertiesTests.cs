using System;
using System.IO;
using HDP6600.DriverUI.dvm;
using Xunit;

namespace HDP6600.Tests.DriverUI
{
    public class PrinterPropertiesTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName also creates the empty file, which WithRipIni then overwrites.
        /// </summary>
        private readonly string _ripIni = Path.GetTempFileName();
        private readonly string _spoolerData = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>
        /// The spooler's stand-in (stubs/Spooler) keeps the printer data of the printers whose folders
        /// are in the folder that SPOOLER_DATA names; this one holds "HDP6600 Card Printer" only.
        /// </summary>
        public PrinterPropertiesTests()
        {
            Directory.CreateDirectory(Path.Combine(_spoolerData, "HDP6600 Card Printer"));
            Environment.SetEnvironmentVariable("SPOOLER_DATA", _spoolerData);
        }

        public void Dispose()
        {
            // The variable is process-wide, so it is cleared before the folder goes; the recursive
            // delete also removes whatever SaveToCache wrote there.
            Environment.SetEnvironmentVariable("SPOOLER_DATA", null);
            Directory.Delete(_spoolerData, true);
            File.Delete(_ripIni);
        }

        /// <summary>
        /// Every ini test uses the one printer name that has a spooler folder, and the ini is
        /// loaded before the test takes its baseline.
        /// </summary>
        private PrinterProperties WithRipIni(string text)
        {
            File.WriteAllText(_ripIni, text);
            var props = new PrinterProperties { PrinterName = "HDP6600 Card Printer", ModelName = "HDP6600" };
            props.RipConfig.Load(_ripIni);
            return props;
        }

        [Fact]
        public void IsDirty_IsSetByAChangeAfterTheBaselineOnly()
        {
            var props = WithRipIni("[Card]\nCardWidth=85600\n");
            // This change comes before any baseline was taken, so IsDirty stays false.
            props.AutoColor = true;
            Assert.False(props.IsDirty);

            // Setting IsDirty to false takes the baseline; from here even a change to one element
            // of EnableAreaInhibit counts.
            props.IsDirty = false;
            Assert.False(props.IsDirty);

            props.EnableAreaInhibit[1] = true;
            Assert.True(props.IsDirty);
        }

        [Fact]
        public void IsDirty_IsSetWhenTheRipIniChanges()
        {
            var props = WithRipIni("[Card]\nCardWidth=85600\n");
            props.IsDirty = false;

            // Reloading an ini whose CardWidth differs from the baseline's also sets IsDirty.
            File.WriteAllText(_ripIni, "[Card]\nCardWidth=86000\n");
            props.RipConfig.Load(_ripIni);

            Assert.True(props.IsDirty);
        }

        [Fact]
        public void CardSize_IsTheRipIniValueInMillimetres()
        {
            // The ini mixes a comment line, spaces around '=' and a CRLF ending; values are
            // micrometres, so 85600 gives 85.6 mm and 54000 gives 54 mm.
            var props = WithRipIni("; card size in micrometres\n[Card]\nCardWidth = 85600\r\nCardLength=54000\n");

            Assert.Equal(85.6f, props.CardWidth_mm());
            Assert.Equal(54f, props.CardLength_mm());
        }

        [Fact]
        public void CardSize_MissingFromRipIni_Throws()
        {
            var props = WithRipIni("[Card]\nCardWidth=85600\n");

            // Only CardWidth is in this ini; a missing key is an error, not a default.
            Assert.Throws<ArgumentException>(() => props.CardLength_mm());
        }

        [Fact]
        public void SaveToCache_IsRestoredByTheNextPrinterProperties()
        {
            var saved = new PrinterProperties { PrinterName = "HDP6600 Card Printer" };
            saved.DefinedAreas.MaxPageCount = 1;
            saved.DeviceConfig.LaminationModule1 = true;
            saved.DeviceConfig.LaminationModule2 = true;
            // Saving succeeds because a spooler folder exists for this printer name.
            Assert.True(saved.SaveToCache());

            var props = new PrinterProperties { PrinterName = "HDP6600 Card Printer" };
            // A separate instance with the same name reads back the values saved above.
            Assert.True(props.RestoreFromCache());

            Assert.Equal(1, props.DefinedAreas.MaxPageCount);
            Assert.True(props.DeviceConfig.LaminationModule1);
            Assert.True(props.DeviceConfig.LaminationModule2);
        }

        [Fact]
        public void PrinterData_OfAnUnknownPrinter_IsNeitherSavedNorRestored()
        {
            var props = new PrinterProperties { PrinterName = "Other Printer" };

            // No folder exists for this name under SPOOLER_DATA, so both calls return false.
            Assert.False(props.SaveToCache());
            Assert.False(props.RestoreFromCache());
        }
    }
}
