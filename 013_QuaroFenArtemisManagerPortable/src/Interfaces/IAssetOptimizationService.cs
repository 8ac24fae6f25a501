/*
 * Runs an asset optimization pass asynchronously and reports progress through GenericProgress.
 */
using System;
using System.Threading.Tasks;

using QuaroFen.ArtemisManager.Models;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IAssetOptimizationService
    {
        Task OptimizeAsync(IProgress<GenericProgress> progress);
    }
}
