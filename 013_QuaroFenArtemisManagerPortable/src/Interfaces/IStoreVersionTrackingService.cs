/*
 * Declares a single asynchronous call that fetches the current store version details. The task
 * carries no result, so any fetched value must be exposed elsewhere.
 */
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Timers;
using System.Xml.Serialization;
using QuaroFen.ArtemisManager.Portable.Helpers;
using System.Xml.XPath;
using System.Diagnostics.CodeAnalysis;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IStoreVersionTrackingService 
    {
        /// <summary>
        /// Fetch the current version
        /// </summary>
        Task fetchVersionDetails();
    }
}
