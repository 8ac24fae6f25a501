/*
 * Declares a reader service with a single asynchronous run returning ProcessNavigation and
 * reporting GenericProgress.
 */
using System.Threading;
using System.Threading.Tasks;

using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Interfaces
{
    public interface ILocateDeviceService : IReaderService
    {
        Task<ProcessNavigation> RunAsync(System.IProgress<GenericProgress> progress, CancellationToken token = new CancellationToken());
    }
}
