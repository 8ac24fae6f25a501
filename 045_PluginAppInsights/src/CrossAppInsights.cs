using Plugin.AppInsights.Abstractions;
using System;

namespace Plugin.AppInsights
{
    /// <summary>
    /// Cross platform AppInsights implemenations.
    /// </summary>
    public static class CrossAppInsights
    {
        /// <summary>
        /// PublicationOnly lets racing threads each run the factory, but only the first finished
        /// instance is kept and every caller then sees that one.
        /// </summary>
        static Lazy<IAppInsights> AppInsights = new Lazy<IAppInsights>(() =>  { return CreateAppInsights(); }, System.Threading.LazyThreadSafetyMode.PublicationOnly);
        /// <summary>
        /// Kept apart from the real instance so handing out Null never starts or touches Mobile
        /// Center.
        /// </summary>
        static Lazy<IAppInsights> NullInsights = new Lazy<IAppInsights>(() => { return CreateNullInsights(); }, System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Gets cross platform AppInsights implemenation. This will throw
        /// when the current platform is not supported.
        /// </summary>
        public static IAppInsights Current
        {
            get
            {
                var ret = AppInsights.Value;
                // CreateAppInsights always returns a new instance here, so this throw is reached
                // only if the factory is changed to return null.
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        /// <summary>
        /// Gets the null implementation that does nothing.
        /// </summary>
        public static IAppInsights Null
        {
            get
            {
                // Same null check as Current, so both accessors fail in the same way.
                var ret = NullInsights.Value;
                if (ret == null)
                {
                    throw NotImplementedInReferenceAssembly();
                }
                return ret;
            }
        }

        /// <summary>
        /// Creates the AppInsights instance for supported platforms.
        /// </summary>
        /// <returns>The app insights instance.</returns>
        private static IAppInsights CreateAppInsights()
        {
            return new MobileCenterAppInsights();
        }

        /// <summary>
        /// Creates an IAppInsights instance that does nothing.
        /// </summary>
        /// <returns>Implemenation that does nothing.</returns>
		private static IAppInsights CreateNullInsights()
		{
			return new NullAppInsights();
		}

		/// <summary>
		/// Returned rather than thrown so callers can write "throw
		/// NotImplementedInReferenceAssembly()" and the compiler sees the path end.
		/// </summary>
		internal static Exception NotImplementedInReferenceAssembly()
		{
			return new NotImplementedException("This functionality is not implemented in the portable version of this assembly.  You should reference the Plugin.AppInsights from your main application project in order to reference the platform-specific implementation.");
		}
	}
}
