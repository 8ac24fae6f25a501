using System;
using Plugin.BLE.Abstractions;
using Plugin.Logging;

namespace Plugin.BLE
{
    /// <summary>
    /// Cross platform BLE implementations: the GATT channel and the scanner, each made once with
    /// the shared logger.
    /// </summary>
    public static class CrossBLE
    {
        static Lazy<IBluetoothLEChannel> Channel = new Lazy<IBluetoothLEChannel>(() => new BluetoothLEClient(CrossLogging.Current), System.Threading.LazyThreadSafetyMode.PublicationOnly);
        static Lazy<IBluetoothLEScanner> Scanner = new Lazy<IBluetoothLEScanner>(() => new BluetoothLEScanner(CrossLogging.Current), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Current channel implementation to use
        /// </summary>
        public static IBluetoothLEChannel Current => Channel.Value;

        /// <summary>
        /// Current scanner implementation to use
        /// </summary>
        public static IBluetoothLEScanner CurrentScanner => Scanner.Value;
    }
}
