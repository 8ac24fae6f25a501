/*
 * The test runs one detail inspection against a prepared reader state and checks what it leaves
 * behind. The prepared state is a Seos configuration and an empty data-model-versus-protocol
 * table. A stub configuration service answers the list-of-configuration-items read at once with
 * Complete, so the inspection runs to its end without hardware. The view model reports through a
 * messenger registered under the "detail" token, and the test captures those reports. The test
 * expects one done message, no error flag, and a mobile access page view model stored in the app
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using QuaroFen.ArtemisManager;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Portable.Services;
using QuaroFen.ArtemisManager.Portable.ViewModel;
using QuaroFen.Asn1.Messaging.Artemis;
using Xunit;

namespace QuaroFen.Tests.ArtemisManagerViewModels
{
    public class DetailInspectionTests
    {
        /// <summary>A reader whose every configuration read completes at once.</summary>
        class CompletingReads : IConfigurationService
        {
            public DeviceContext DeviceContext { get; } = new DeviceContext();
            public event EventHandler RequirePowerCycle { add { } remove { } }
            public event EventHandler PerfomedPowerCycle { add { } remove { } }
            public event EventHandler PresentDeviceToReader { add { } remove { } }
            public event EventHandler DevicePresentedToReader { add { } remove { } }
            public Task<ProcessNavigation> WriteConfigurationItemsAsync(List<string> snmpMessages, IProgress<GenericProgress> progress, bool applydcidflag = false, CancellationToken token = new CancellationToken()) => throw new NotSupportedException();
            public Task<ProcessNavigation> WriteConfigurationItemsAsyncSCRead(List<string> snmpMessages, string myString, IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken()) => throw new NotSupportedException();
            /// <summary>
            /// Only this overload returns Complete; the OID-list read, the quick read and both
            /// writes throw NotSupportedException, so the test fails outright if the inspection
            /// takes one of those paths.
            /// </summary>
            public Task<ProcessNavigation> ReadConfigurationItemsAsync(List<IReaderConfiguration> itemsToRead, bool forcePowerCycle, bool overwrite, IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken()) => Task.FromResult(ProcessNavigation.Complete);
            public Task<ProcessNavigation> ReadConfigurationItemsAsync(List<OidValue> oidsToRead, bool overwrite, IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken()) => throw new NotSupportedException();
            public Task<ProcessNavigation> QuickReadConfigurationItemsAsync(IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken()) => throw new NotSupportedException();
        }

        [Fact]
        public async Task AReaderWithSeosButNoMobileAccessProtocolIsInspected()
        {
            TestServices.Register();
            IoC.RegisterIfNotPresent(() => new DeviceContext());
            var reads = new CompletingReads();
            // The reader is set up on the DeviceContext of the stub that is handed to the view
            // model below, so the values written here are the state that object carries into the
            // inspection.
            var reader = reads.DeviceContext.ReaderInfo;
            reader.HardwareInfo.CoreBoardInfo = new CoreBoardInfo { BoardRev = new CoreBoardRev { Value = CoreBoardRev.EnumType.RevE } };
            reader.SeosPACSConfiguration = new SeosConfiguration("030107020205", new byte[0]);
            // An empty table is the reader state the test name calls having no mobile access
            // protocol.
            reader.DataModelVsProtocolTable_R8 = new byte[0];
            var messenger = new Messenger();
            var sent = new List<string>();
            // Every string sent with the "detail" token is appended to sent, and the same token
            // goes to the view model, so its notifications land in this list.
            messenger.Register<string>(this, "detail", sent.Add);
            var appState = new AppState();
            var vm = new DetailInspectionViewModel(appState, new Plugin.Logging.LogService(TextWriter.Null), new SettingsService(),
                new RecordingNavigator(), new RecordingDialogs(), reads, messenger, "detail", null);

            await vm.StartInspectionAsync();

            // Comparing the whole list means a repeated done message or any extra notification
            // also fails the test.
            Assert.Equal(new[] { "DetailInspectionDone" }, sent);
            Assert.False(vm.IsErrored);
            // The key must exist in appState.ViewModels after the run, which shows the inspection
            // still prepared the mobile access page for this reader.
            Assert.True(appState.ViewModels.ContainsKey("ELBETOMobileAccessPageKey"));
        }
    }
}
