/*
 * Declares a reader service with a single asynchronous run returning ProcessNavigation. The run
 * takes an allowIdenticalUpgrade flag and reports progress, and the contract has the same four
 * parameterless events as the configuration contract.
 */
using System.Threading;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Interfaces
{
	public interface IFirmwareUpgradeService : IReaderService
	{
		event System.EventHandler RequirePowerCycle;
		event System.EventHandler PerfomedPowerCycle;
		event System.EventHandler PresentDeviceToReader;
		event System.EventHandler DevicePresentedToReader;
		Task<ProcessNavigation> RunAsync(bool allowIdenticalUpgrade, System.IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken());
	}
}
