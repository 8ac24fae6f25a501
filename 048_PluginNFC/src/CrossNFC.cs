/*
 * Holds the single NFC channel for the process. Init stores a feedback service, and the first read
 * of Current builds an NFCClient from the shared logging service and that stored feedback service.
 * Init should run before Current is first read, because the client keeps the feedback reference it
 * was given at creation.
 */
using System;
using System.Linq;
using Plugin.CommunicationChannel.Abstractions;
using Plugin.Logging;
using Plugin.Logging.Abstractions;
using Plugin.NFC.Abstractions;

namespace Plugin.NFC
{
    /// <summary>
    /// Cross platform NFC implementations
    /// </summary>
    public static class CrossNFC
    {
        private static INFCActivityFeedback _feedbackService;
        /// <summary>
        /// PublicationOnly means threads racing on the first access may each run the factory, but
        /// only one result is published. An exception from the factory is not cached, so a later
        /// read tries again.
        /// </summary>
        static Lazy<INFCChannel> NFCService = new Lazy<INFCChannel>(() => CreateNFCService(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Inits plugin with the activity feedback service
        /// </summary>
        public static void Init(INFCActivityFeedback feedbackService)
        {
            // Calling this after Current has been read does not change the feedback service held
            // by the client that already exists.
            _feedbackService = feedbackService;
        }

        /// <summary>
        /// Current plugin implementation to use
        /// </summary>
        public static INFCChannel Current
        {
            get
            {
                var ret = NFCService.Value;
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        /// <summary>
        /// Creates the NFC plugin implementation
        /// </summary>
        /// <returns>Plugin implementation</returns>
        static INFCChannel CreateNFCService()
        {
            return new NFCClient(Plugin.Logging.CrossLogging.Current, _feedbackService);
        }

        internal static Exception NotImplementedInReferenceAssembly()
        {
            return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the Xam.Plugins.Vibrate NuGet package from your main application project in order to reference the platform-specific implementation.");
        }
    }
}
