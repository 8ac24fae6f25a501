/*
 * Holds shared BLE timing values in milliseconds, the maximum PDU length, and the service,
 * characteristic and descriptor UUID strings; the service UUID is built by appending a suffix to
 * its base string.
 */
namespace Plugin.BLE.Abstractions
{
    public static class BLEConstants
    {
        public const int BLE_SCAN_REFRESH_INTERVAL_TIME = 5; /* ms */

        public const int BLE_SCAN_START_DURATION = 2000; /* ms */

        public const int MAX_PDU_LENGTH = 608;

        public const string SEOS_SERVICE_BASE_UUID = "00009800-0000-1000-8000-00177A";
        public const string SEOS_SERVICE_UUID = SEOS_SERVICE_BASE_UUID + "000002";

        public const string SEOS_COMMAND_RESP_CHAR_UUID = "0000AA00-0000-1000-8000-00177A000002";
        public const string SEOS_COMMAND_RESP_CHAR_UUID_BASE = "0000AA00-0000-1000-8000-00177A";

        public const string CHARACTERISTIC_UPDATE_NOTIFICATION_DESCRIPTOR_UUID = "00002902-0000-1000-8000-00805f9b34fb";
    }
}
