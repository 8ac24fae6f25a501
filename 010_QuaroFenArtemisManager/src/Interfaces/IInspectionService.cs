/*
 * Declares a reader service with bool state flags, a check that takes four allowIdentical flags,
 * and a free-space check. It also has full and quick asynchronous runs returning ProcessNavigation
 * and an asynchronous bool query. Unlike the configuration contract, it declares only the two
 * present-device events and not the power-cycle ones.
 */
using System.Threading;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Interfaces
{
	public interface IInspectionService : IReaderService
	{
		bool IsUpgrading { get; }
		bool HasNativeFwUpgrade(bool allowIdenticalSamUpgrade, bool allowIdenticalDispatcherUpgrade,bool allowIdenticalSmartModuleUpgrade,bool allowIdenticalNordicUpgrade);
        bool IsFreeSpaceAvailableFwUpgrade();
        bool CanConfigure { get; }
		bool CanInspect { get; }
		event System.EventHandler PresentDeviceToReader;
		event System.EventHandler DevicePresentedToReader;
		Task<ProcessNavigation> RunAsync(System.IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken());
        Task<ProcessNavigation> QuickInspectionAsync(System.IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken());

        Task<bool> GetNordicVersion();
	}
}
