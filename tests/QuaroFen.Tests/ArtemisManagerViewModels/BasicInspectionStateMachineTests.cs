/*
 * Drives BasicInspectionViewModel through its state machine without a real reader. The constructor
 * builds the view model over a DeviceContext, recording navigator and reporting doubles and its
 * own Messenger. Each test sets firmware and flags on the device's ReaderInfo, then Inspect runs
 * the refresh command and sends a result back through the messenger. The resulting CurrentState
 * and texts are then asserted.
 */
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Plugin.AppInsights;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Results;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.Asn1.Messaging.Artemis;
using Xunit;
using State = QuaroFen.ArtemisManager.Portable.ViewModel.BasicInspectionViewModel.State;

namespace QuaroFen.Tests.ArtemisManagerViewModels
{
    public class BasicInspectionStateMachineTests
    {
        readonly RecordingNavigator navigator = new RecordingNavigator();
        readonly RecordingReporting reporting = new RecordingReporting();
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so each test gets its own
        /// Messenger and results sent in one test never reach another test's view model.
        /// </summary>
        readonly Messenger messenger = new Messenger();
        readonly DeviceContext device = new DeviceContext();
        readonly BasicInspectionViewModel vm;

        public BasicInspectionStateMachineTests()
        {
            // Registers the logging service in the IoC container before the view model is built.
            TestServices.Register();
            // The reader's core board is RevE in every test, so only firmware and flags vary
            // between cases.
            device.ReaderInfo.HardwareInfo.CoreBoardInfo = new CoreBoardInfo { BoardRev = new CoreBoardRev { Value = CoreBoardRev.EnumType.RevE } };
            var appState = new AppState { AssetInfo = new AssetInfo { ReleaseName = "R9.0.0.17" } };
            vm = new BasicInspectionViewModel(device, appState, new UserAuthenticationInfo(), new RecordingDialogs(), new NullAppInsights(),
                reporting, new SettingsService(), navigator, messenger, new FirmwareUpDownState(), null);
        }

        /// <summary>
        /// Replaces the reader's resident SAM and core version infos; the two trailing version
        /// bytes are zero and the firmware id is a single zero byte.
        /// </summary>
        void Firmware(byte samMajor, byte samMinor, byte coreMajor, byte coreMinor)
        {
            device.ReaderInfo.FirmwareInfo.Sam = new ResidentSAMVersionInfo(new SamVersionInfo { Version = new byte[] { samMajor, samMinor, 0, 0 }, FirmwareId = new byte[] { 0 } });
            device.ReaderInfo.FirmwareInfo.Core = new ResidentCoreVersionInfo(new CoreVersionInfo { Version = new byte[] { coreMajor, coreMinor, 0, 0 }, FirmwareId = new byte[] { 0 } });
        }

        /// <summary>A reader of release R7SP1 (SAM 0.1, core 1.29), which cannot be configured without an upgrade.</summary>
        void KnownRelease()
        {
            Firmware(0, 1, 1, 29);
        }

        /// <summary>
        /// One inspection round: the refresh command must move the view model to Inspecting and
        /// open the inspection popup. The result is then sent with the popup's parameter as the
        /// messenger token, so only a recipient registered under that token receives it.
        /// </summary>
        void Inspect(InspectionResult result)
        {
            vm.RefreshCommand.TryExecute();
            Assert.Equal(State.Inspecting, vm.CurrentState);
            Assert.Equal("Popup InspectionPopupPageKey", navigator.Calls.Last());
            messenger.Send(result, navigator.Parameters.Last());
        }

        [Theory]
        [InlineData(InspectionResult.FailedToConnectWithReader, "Failed to Connect to the Reader !")]
        [InlineData(InspectionResult.NetworkNotAvaiable, "Please check your internet connectivity !")]
        public void AFailedInspectionShowsWhy(InspectionResult result, string why)
        {
            Inspect(result);

            Assert.Equal(State.InspectionFailed, vm.CurrentState);
            Assert.Equal(why, vm.InspectionFailedInformation);
            // A failed inspection still sends exactly one inspection event to reporting.
            Assert.Single(reporting.Inspections);
        }

        [Fact]
        public void AFailedInspectionCanBeStartedAgain()
        {
            Inspect(InspectionResult.FailedToInspect);
            // The second round passes only if refreshing from InspectionFailed returns the view
            // model to Inspecting, which Inspect asserts.
            Inspect(InspectionResult.FailedToInspect);

            Assert.Equal(2, navigator.Calls.Count(c => c == "Popup InspectionPopupPageKey"));
            Assert.Equal(State.InspectionFailed, vm.CurrentState);
        }

        [Fact]
        public void AReaderLeftUpgradingAsksToResumeTheUpgrade()
        {
            // No firmware is set here; the upgrading flag alone is expected to lead to
            // ResumeUpgrade.
            device.ReaderInfo.IsUpgrading = true;

            Inspect(InspectionResult.Success);

            Assert.Equal(State.ResumeUpgrade, vm.CurrentState);
            Assert.Equal("Please resume the firmware upgrade of this reader.", vm.UpdateOrResumeFirmwareText);
        }

        [Fact]
        public void AReaderOfNoKnownReleaseIsUnsupported()
        {
            // SAM 0.1 with core 0.1 matches no known release, the same pair UpgradeManagerTests
            // expects null for, so the first firmware line reports Custom.
            Firmware(0, 1, 0, 1);

            Inspect(InspectionResult.Success);

            Assert.Equal(State.UnsupportedReader, vm.CurrentState);
            Assert.Equal("Loaded Release is Custom", vm.FirmwareInformation.First().Title);
        }

        [Fact]
        public void AUserWhoMayNotUpgradeIsNotAuthorized()
        {
            KnownRelease();
            // A known release whose user may not upgrade gives NotAuthorized, while the first
            // firmware line still names R7SP1.
            device.ReaderInfo.UserAllowedToUpgrade = false;

            Inspect(InspectionResult.Success);

            Assert.Equal(State.NotAuthorized, vm.CurrentState);
            Assert.Equal("Loaded Release is R7SP1", vm.FirmwareInformation.First().Title);
        }

        [Fact]
        public void AnUpgradeIsMandatoryWhenTheReleaseCannotBeConfiguredWithoutIt()
        {
            KnownRelease();
            device.ReaderInfo.UserAllowedToUpgrade = true;
            // Both flags are set: the user may upgrade and the reader reports that it requires a
            // firmware update.
            device.ReaderInfo.RequiresFirmwareUpdate = true;

            Inspect(InspectionResult.Success);

            Assert.Equal(State.MandatoryUpgrade, vm.CurrentState);
            Assert.StartsWith("There is a mandatory firmware upgrade available", vm.UpdateOrResumeFirmwareText);
        }
    }
}
