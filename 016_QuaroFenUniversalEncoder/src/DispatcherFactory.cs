/*
 * Hands out encoder dispatchers: both the parameterless overload and the OMNIKEY_5427 case return
 * a new GPDispatcher that uses its default reader name.
 */
using System;

namespace QuaroFen.UniversalEncoder
{
    public class DispatcherFactory
    {
        public static IUniversalEncoderDispatcher BuildDispatcher()
        {
            return BuildOmnikey5427Dispatcher();
        }
        public static IUniversalEncoderDispatcher BuildDispatcher(DispatcherType type)
        {
            switch (type)
            {
                case DispatcherType.OMNIKEY_5427:
                    return BuildOmnikey5427Dispatcher();
                default:
                    // Any other enum value is rejected with NotSupportedException.
                    throw new NotSupportedException();
            }
        }
        public static IUniversalEncoderDispatcher BuildOmnikey5427Dispatcher()
        {
            return new GPDispatcher();
        }
    }
}
