/*
 * Test doubles shared by the view model tests. RecordingNavigator, RecordingDialogs and
 * RecordingReporting implement the app's navigation, dialog and reporting interfaces by storing
 * what they were asked for and returning completed tasks, so tests assert on the calls afterwards.
 * TestServices registers the logging service in the IoC container before view models are built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Logging.Abstractions;
using QuaroFen.ArtemisManager.Mvvm;

namespace QuaroFen.Tests.ArtemisManagerViewModels
{
    /// <summary>Navigation the view models ask for, kept as "Kind key" lines.</summary>
    internal class RecordingNavigator : INavigator
    {
        /// <summary>
        /// Calls and Parameters grow together, so one index pairs a call with its parameter; calls
        /// made without a parameter add null.
        /// </summary>
        public List<string> Calls { get; } = new List<string>();
        public List<object> Parameters { get; } = new List<object>();

        Task Record(string call, object parameter = null)
        {
            Calls.Add(call);
            Parameters.Add(parameter);
            // Awaiting an already completed task continues synchronously, so the view model's code
            // after each navigation runs before the call returns to the test.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Each call is kept as its kind followed by the page key, for example "Popup
        /// InspectionPopupPageKey"; pops carry no key.
        /// </summary>
        public Task PushModalAsync(string pageKey, object parameter = null, bool animated = true, bool wrappedInNavigation = true) => Record("Modal " + pageKey, parameter);
        public Task PopModalAsync(bool animated = true) => Record("PopModal");
        public Task PopAsync() => Record("Pop");
        public Task PushAsync(string pageKey) => Record("Push " + pageKey);
        public Task PushAsync(string pageKey, object parameter) => Record("Push " + pageKey, parameter);
        public Task PushPopupAsync(string pageKey, object parameter = null, bool animated = true) => Record("Popup " + pageKey, parameter);
        public Task PopPopupAsync(bool isAnimation = true, bool forceHide = false) => Record("PopPopup");
        public Task PopToRootAsync(bool animated = true) => Record("PopToRoot");
    }

    /// <summary>Dialogs answered at once; the messages shown are kept.</summary>
    internal class RecordingDialogs : IUserDialogs
    {
        public List<string> Messages { get; } = new List<string>();
        /// <summary>
        /// The answer every ConfirmAsync call gets; true unless a test changes it.
        /// </summary>
        public bool ConfirmAnswer { get; set; } = true;

        public IDisposable Alert(string message, string title = null, string okText = null) { Messages.Add(message); return new MemoryStream(); }
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null) { Messages.Add(message); return Task.FromResult(true); }
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) { Messages.Add(message); return Task.FromResult(ConfirmAnswer); }
        public IDisposable ActionSheet(ActionSheetConfig config) { Messages.Add(config.Title); return new MemoryStream(); }
        /// <summary>
        /// Action sheets always resolve to the cancel choice.
        /// </summary>
        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons) { Messages.Add(title); return Task.FromResult(cancel); }
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null) { Messages.Add(title); return new MemoryStream(); }
        /// <summary>
        /// The ToastConfig overload records the config's Message, where the other overloads record
        /// a title.
        /// </summary>
        public IDisposable Toast(ToastConfig cfg) { Messages.Add(cfg.Message); return new MemoryStream(); }
    }

    internal static class TestServices
    {
        /// <summary>The IoC registrations the view models and services resolve by themselves.</summary>
        static readonly object gate = new object();

        public static void Register()
        {
            // Test classes run in parallel; the container's check and register are two steps.
            lock (gate)
            {
                // Log output goes to TextWriter.Null, so nothing is written anywhere.
                IoC.RegisterIfNotPresent<ILogService>(() => new Plugin.Logging.LogService(TextWriter.Null));
            }
        }
    }
}

namespace QuaroFen.Tests.ArtemisManagerViewModels
{
    using QuaroFen.ArtemisManager.Portable.Interfaces;
    using QuaroFen.ArtemisManager.Portable.Models;

    /// <summary>Reporting without the backend: the inspections sent are kept.</summary>
    internal class RecordingReporting : IReportingService
    {
        /// <summary>
        /// Each SendInspectionEvent call appends its argument; the other events complete without
        /// being kept.
        /// </summary>
        public List<InspectionInfo> Inspections { get; } = new List<InspectionInfo>();

        public Task SendTemplateAppliedEvent(AppliedTemplateInfo appliedEventInfo) => Task.FromResult(true);
        public Task SendInspectionEvent(InspectionInfo readerInfo) { Inspections.Add(readerInfo); return Task.FromResult(true); }
        public Task SendFirmwareUpgradeEvent(FirmwareUpgradeInfo upgradeInfo) => Task.FromResult(true);
        public Task SendInspectionIncidentEventAsync(InspectionIncidentInfo incidentInfo) => Task.FromResult(true);
    }
}
