/*
 * Declares read-only facts about the host device: screen size, app and OS identity, NFC, serial
 * and BLE support, plus BLEState and SerialState from the imported plugin abstractions. It also
 * declares a method to close the application.
 */
using Plugin.BLE.Abstractions;
using Plugin.Serial.Abstractions;

namespace QuaroFen.ArtemisManager.Interfaces
{
	public interface IHostDeviceInfoService
	{
		double ScreenSizeInInches { get; }
		string AppVersion { get; }
		string DeviceId { get; }
		string Manufacturer { get; }
		string Model { get; }
		string OperatingSystem { get; }
		bool HasNFCSupport { get; }
		bool HasSerialSupport { get; }
        bool HasBLESupport { get; }
        bool IsNFCEnabled { get; }
        BLEState BLEState { get; }
        SerialState SerialState { get; }
        DeviceOSType OSType { get; }

        void CloseApplication();
    }
}
