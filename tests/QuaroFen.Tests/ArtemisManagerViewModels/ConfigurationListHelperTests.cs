/*
 * Checks which entries ConfigurationInspectionListViewModel lists for an inspected reader,
 * depending on its soft charging profile. InspectedReader fills AppState with an editor view model
 * per settings page key, starts the inspection and then sends the "DetailInspectionDone" message
 * with the token the navigator last received. The tests read the titles of ReaderSettingsItems
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Interfaces;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.CustomerOptions;
using QuaroFen.Asn1.Messaging.Artemis;
using Xunit;
using Profiles = QuaroFen.ArtemisManager.Portable.Constants.SoftChargingProfileValues;

namespace QuaroFen.Tests.ArtemisManagerViewModels
{
    /// <summary>The inspected reader's settings list, built by ConfigurationListHelper after a detailed inspection.</summary>
    public class ConfigurationListHelperTests
    {
        /// <summary>
        /// Title of the one entry whose presence depends on the profile.
        /// </summary>
        const string UidOutput = "ISO14443A UID Output Format";

        readonly RecordingNavigator navigator = new RecordingNavigator();

        ConfigurationInspectionListViewModel InspectedReader(SoftChargingProfile profile)
        {
            TestServices.Register();
            // Each of the six page keys maps to its own VelocityCheckViewModel instance in
            // AppState.ViewModels.
            var editors = new[] { "ELBETOMobileAccessPageKey", "CSNOutputConfigurationPageKey", "OperationalSettingsPageKey", "HostProtocolPageKey",
                                  "AudioVisualListPageKey", "OptionalSettingsListPageKey" }
                .ToDictionary(k => k, k => (IConfigurationViewModel)new VelocityCheckViewModel(false, navigator, new VelocityCheckingConfiguration()));
            var appState = new AppState { ViewModels = editors };
            var device = new DeviceContext();
            device.ReaderInfo.FirmwareInfo.SCProfile = profile;
            device.ReaderInfo.HardwareInfo.CoreBoardInfo = new CoreBoardInfo { BoardRev = new CoreBoardRev { Value = CoreBoardRev.EnumType.RevE } };
            var messenger = new Messenger();
            var vm = new ConfigurationInspectionListViewModel(appState, new UserAuthenticationInfo(), navigator, new RecordingDialogs(),
                new SettingsService(), messenger, device);

            // Wait blocks until the inspection has started, so the navigator's last parameter
            // exists before it is used as the token of the completion message.
            vm.StartInspectionAsync().Wait();
            messenger.Send("DetailInspectionDone", navigator.Parameters.Last());
            return vm;
        }

        [Theory]
        [InlineData(Profiles.SEOS_CSN, true)]
        [InlineData(Profiles.SEOS_MOBILE_BLE_NFC_and_CSN, true)]
        [InlineData(Profiles.SEOS_ONLY_Profile, false)]
        [InlineData(Profiles.SEOS_MOBILE_BLE_NFC_ONLY, false)]
        [InlineData("", false)]
        public void TheUidOutputSettingIsShownOnlyForProfilesWithCsn(string profile, bool shown)
        {
            // Profiles that include CSN show the UID output entry; the empty profile string is
            // treated like a profile without CSN.
            var vm = InspectedReader(new SoftChargingProfile { CurrentSoftChargingProfile = profile });

            Assert.Equal(shown, vm.ReaderSettingsItems.Any(i => i.Title == UidOutput));
            // The other four titles come in this order whatever the profile.
            Assert.Equal(new[] { "Bluetooth Modes, Ranges & Power", "Communication Protocol", "Audio & Visual", "Optional Settings" },
                vm.ReaderSettingsItems.Select(i => i.Title).Where(t => t != UidOutput));
        }

        [Fact]
        public void AReaderWithoutProfileShowsTheUidOutputSetting()
        {
            // A null profile object, unlike an empty profile string, shows the UID output entry,
            // and shows it first.
            var vm = InspectedReader(null);

            Assert.Equal(UidOutput, vm.ReaderSettingsItems.First().Title);
        }
    }
}
