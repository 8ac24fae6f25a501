/*
 * Declares a reader service with one operation that takes a list of SNMP message strings, reports
 * GenericProgress and returns ProcessNavigation. It carries the same four parameterless events as
 * the configuration and firmware upgrade contracts.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Interfaces
{
    public interface IKeyRollingService : IReaderService
    {
        event System.EventHandler RequirePowerCycle;
        event System.EventHandler PerfomedPowerCycle;
        event System.EventHandler PresentDeviceToReader;
        event System.EventHandler DevicePresentedToReader;
        Task<ProcessNavigation> WriteKeyRollingSNMPMessageAsync(List<string> snmpMessages, System.IProgress<GenericProgress> progress,CancellationToken token = new CancellationToken());
    }
}
