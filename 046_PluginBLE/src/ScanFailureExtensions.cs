/*
 * Turns an Android BLE scan failure code into a short English text.
 */
using Android.Bluetooth.LE;

namespace Plugin.BLE
{
    /// <summary>
    /// Texts for the scan failure codes, as Android's ScanCallback documents them.
    /// </summary>
    public static class ScanFailureExtensions
    {
        public static string GetDescription(this ScanFailure failure)
        {
            switch (failure)
            {
                case ScanFailure.AlreadyStarted: return "a scan with the same settings is already started";
                case ScanFailure.ApplicationRegistrationFailed: return "the app cannot be registered";
                case ScanFailure.InternalError: return "internal error";
                case ScanFailure.FeatureUnsupported: return "power optimized scan is not supported";
                case ScanFailure.OutOfHardwareResources: return "out of hardware resources";
                case ScanFailure.ScanningTooFrequently: return "the app is scanning too frequently";
                // Any code without a case falls back to its number, so the text is never empty;
                // for example, a value of 7 gives "unknown error 7".
                default: return "unknown error " + (int)failure;
            }
        }
    }
}
