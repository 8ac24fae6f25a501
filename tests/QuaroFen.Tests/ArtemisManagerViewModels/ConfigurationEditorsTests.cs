/*
 * Drives configuration editor view models through their commands and option selections, and checks
 * what lands in the configuration objects behind them. A recording navigator stands in for page
 * navigation, so the tests can check that saving leaves the page. Other tests cover the velocity,
 * CSN, proximity, CHUID and LED idle colour editors.
 */
using System.Linq;
using QuaroFen.ArtemisManager;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.AudioVisual;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CHUID;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using Xunit;

namespace QuaroFen.Tests.ArtemisManagerViewModels
{
    public class ConfigurationEditorsTests
    {
        /// <summary>
        /// Logs the name of each navigation call, so the dirty-state test can check that each save
        /// popped the page.
        /// </summary>
        readonly RecordingNavigator navigator = new RecordingNavigator();

        [Fact]
        public void SavingAnEditorTogglesItsDirtyStateGoesBackAndItsListItemFollows()
        {
            var editor = new VelocityCheckViewModel(true, navigator, new VelocityCheckingConfiguration());
            var item = new ConfigurationInformationItem("Velocity checking", "VelocityCheckPageKey", editor);

            // The first save sets the dirty state, and the list item that wraps the editor reports
            // the same value.
            editor.SaveCommand.Execute(null);
            Assert.True(editor.IsDirty);
            Assert.True(item.IsDirty);

            // A second save clears the dirty state again, and the list item follows.
            editor.SaveCommand.Execute(null);
            Assert.False(item.IsDirty);

            Assert.Equal(new[] { "Pop", "Pop" }, navigator.Calls);
        }

        [Theory]
        [InlineData(true, QuaroFen.ArtemisManager.Portable.Constants.VCHECK.VCHECK_ON)]
        [InlineData(false, QuaroFen.ArtemisManager.Portable.Constants.VCHECK.VCHECK_OFF)]
        public void TheVelocityToggleWritesTheRawValue(bool enabled, string raw)
        {
            var configuration = new VelocityCheckingConfiguration();
            // Starts the raw value on the opposite setting, so the assertion can only pass if the
            // toggle itself wrote the raw value.
            configuration.Props.Raw = enabled ? QuaroFen.ArtemisManager.Portable.Constants.VCHECK.VCHECK_OFF : QuaroFen.ArtemisManager.Portable.Constants.VCHECK.VCHECK_ON;
            var editor = new VelocityCheckViewModel(true, navigator, configuration);

            editor.VelocityOptions.Single().Selected = enabled;

            Assert.Equal(raw, configuration.Props.Raw);
            Assert.Equal(enabled, configuration.Props.IsEnabled);
        }

        [Fact]
        public void TheEditorShowsTheStoredUidFormatAndChoosingAnotherReplacesIt()
        {
            var configuration = new CSNOutputConfiguration();
            // Raw "000000" is expected to show as the 32-bit MSB option.
            configuration.Props.Raw = "000000";
            var editor = new CSNOutputConfigurationViewModel(true, navigator, configuration);
            Assert.Equal("32-BIT MSB", editor.CSNOutputOptions.Single(o => o.Selected).Title);

            editor.CSNOutputOptions.Single(o => o.Title == "26-BIT with Facility Code 1").Selected = true;

            // Choosing the 26-bit option writes "020100" to the raw value and clears the old
            // selection, so only one option is ever selected.
            Assert.Equal("020100", configuration.Props.Raw);
            Assert.Equal(new[] { "26-BIT with Facility Code 1" }, editor.CSNOutputOptions.Where(o => o.Selected).Select(o => o.Title));
        }

        [Fact]
        public void OpeningTheProximityEditorKeepsAStoredParityOff()
        {
            var configuration = new EMProximityOutputConfiguration();
            // The editor must read the stored parity flag when it opens and must not write a
            // default back over it.
            configuration.Props.IsParityEnabled = false;
            var editor = new EMProximityOutputConfigurationViewModel(true, navigator, configuration);

            Assert.False(editor.ParityItems.Single().Selected);
            Assert.False(configuration.Props.IsParityEnabled);
        }

        [Fact]
        public void TheRawFascnFormatUnderFascnOnlyStoresNoFallback()
        {
            var configuration = new CHUIDConfiguration();
            var editor = new CHUIDConfigViewmodel(true, navigator, configuration);

            // With FASC-N Only output, picking the 64-bit format and then the 200-bit raw format
            // must leave FASC-N appended and PIV fallback off.
            editor.FIPS201CHUIDOutputItems.Single(o => o.Title == "FASC-N Only").Selected = true;
            editor.FASCNFormatsOptions.Single(o => o.Title == QuaroFen.ArtemisManager.Portable.Constants.FASCN_FORMATS.FASCN_64_BIT).Selected = true;
            editor.FASCNFormatsOptions.Single(o => o.Title == QuaroFen.ArtemisManager.Portable.Constants.FASCN_FORMATS.FASCN_200_BIT_RAW).Selected = true;

            Assert.True(configuration.ConfigurationParameters.IsAppendFASCN);
            Assert.False(configuration.ConfigurationParameters.IsPIVFallback);
        }

        [Fact]
        public void ClearingTheIdleColourFallsBackToRed()
        {
            // The editor opens with the stored colour, blue, selected.
            var configuration = new DefaultLedColorConfiguration(LedColor.Blue);
            var editor = new LedIdleColorViewModel(true, navigator, configuration, new DeviceContext());
            Assert.Equal("Blue", editor.GroupedItems.Single(i => i.Selected).Title);

            editor.GroupedItems.Single(i => i.Title == "Cyan").Selected = true;
            Assert.Equal(LedColor.Cyan, configuration.DefaultColor);

            // Clearing the only selection is not left empty: the colour falls back to red, and the
            // red option is marked selected.
            editor.GroupedItems.Single(i => i.Title == "Cyan").Selected = false;
            Assert.Equal(LedColor.Red, configuration.DefaultColor);
            Assert.Equal("Red", editor.GroupedItems.Single(i => i.Selected).Title);
        }
    }
}
