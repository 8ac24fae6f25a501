/*
 * Declares a reader service with Prepare and Restore steps, each returning ProcessNavigation and
 * reporting GenericProgress. It has only the two power-cycle events, not the four declared by the
 * firmware upgrade contract.
 */
using QuaroFen.ArtemisManager.Models;
using System.Threading;
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Interfaces
{
    public interface ISlowBleDeviceFirmwareUpgradeService : IReaderService
    {
        event System.EventHandler RequirePowerCycle;
        event System.EventHandler PerfomedPowerCycle;
        Task<ProcessNavigation> PrepareAsync(System.IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken());
        Task<ProcessNavigation> RestoreAsync(System.IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken());
    }
}
