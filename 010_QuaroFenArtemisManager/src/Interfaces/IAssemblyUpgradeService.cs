/*
 * Contract for loading assemblies onto a reader in separate steps: base assemblies, Seos admin app
 * pre-provisioning, base finalization, and additional or all assemblies. Each step reports
 * GenericProgress, takes an optional cancellation token, and returns a ProcessNavigation that
 * tells the caller where the workflow goes next. The four events signal when a power cycle or
 * device presentation is needed and when it has happened.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;
using System.Threading;

namespace QuaroFen.ArtemisManager.Interfaces
{
    /// <summary>
    /// Contract for Assembly Upgrade Service
    /// </summary>
    public interface IAssemblyUpgradeService : IReaderService
    {
        /// <summary>
        /// KeyRollingService declares the same four events and raises them with null event args.
        /// </summary>
        event EventHandler RequirePowerCycle;
        event EventHandler PerfomedPowerCycle;
        event EventHandler PresentDeviceToReader;
        event EventHandler DevicePresentedToReader;

        Task<ProcessNavigation> LoadBaseAssembliesAsync(IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken));
        Task<ProcessNavigation> PreProvisionSeosAdminAppAsync(IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken));
        Task<ProcessNavigation> FinalizeBaseAssembliesAsync(IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken));
        Task<ProcessNavigation> LoadAdditionalAssembliesAsync(
            List<string> additionalAssemblies, bool loadOnlySpecifiedAssemblies, bool waitForBLEExtension, IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken));
        Task<ProcessNavigation> LoadALLSignoAssembliesAsync(List<string> additionalAssemblies, bool waitForBLEExtension, IProgress<GenericProgress> progress, CancellationToken token = default(CancellationToken));
    }
}
