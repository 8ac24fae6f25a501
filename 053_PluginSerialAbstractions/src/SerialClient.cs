using System;
using Android.Hardware.Usb;

namespace Plugin.Serial
{
    /// <summary>
    /// Finds the USB serial adapters that a serial channel to a reader can use.
    /// </summary>
    public static class SerialClient
    {
        /// <summary>
        /// USB vendor ids of the USB-to-serial bridges: FTDI, Silicon Labs, Prolific, WCH.
        /// </summary>
        private static readonly int[] SUPPORTED_VENDOR_IDS = { 0x0403, 0x10C4, 0x067B, 0x1A86 };

        /// <summary>
        /// True when one of the attached USB devices is a supported serial bridge.
        /// </summary>
        public static bool HasCompatibleConnectionAsync(UsbManager usbManager)
        {
            foreach (UsbDevice device in usbManager.DeviceList.Values)
            {
                if (Array.IndexOf(SUPPORTED_VENDOR_IDS, device.VendorId) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
