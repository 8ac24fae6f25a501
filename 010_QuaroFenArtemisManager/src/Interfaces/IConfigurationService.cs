/*
 * Declares a reader service for writing lists of SNMP message strings and for reading
 * configuration items. Each operation returns a Task of ProcessNavigation and reports
 * GenericProgress. It extends IReaderService, so every implementation also exposes a
 * DeviceContext. Four parameterless EventHandler events are declared alongside the operations for
 * callers to subscribe to.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Interfaces
{
	public interface IConfigurationService : IReaderService
	{
		event System.EventHandler RequirePowerCycle;
		event System.EventHandler PerfomedPowerCycle;
		event System.EventHandler PresentDeviceToReader;
		event System.EventHandler DevicePresentedToReader;
		/// <summary>
		/// applydcidflag defaults to false and the token defaults to an uncancellable
		/// CancellationToken, so callers may pass only the messages and the progress sink.
		/// </summary>
		Task<ProcessNavigation> WriteConfigurationItemsAsync(List<string> snmpMessages, System.IProgress<GenericProgress> progress, bool applydcidflag = false, CancellationToken token = new CancellationToken());
        Task<ProcessNavigation> WriteConfigurationItemsAsyncSCRead(List<string> snmpMessages, string myString, System.IProgress<GenericProgress> progress,CancellationToken token = new CancellationToken());
        Task<ProcessNavigation> ReadConfigurationItemsAsync(List<IReaderConfiguration> itemsToRead, bool forcePowerCycle, bool overwrite, System.IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken());
        Task<ProcessNavigation> ReadConfigurationItemsAsync(List<OidValue> oidsToRead, bool overwrite, System.IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken());
        Task<ProcessNavigation> QuickReadConfigurationItemsAsync(System.IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken());
	}
}
