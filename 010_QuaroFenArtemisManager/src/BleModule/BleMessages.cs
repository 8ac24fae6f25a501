/*
 * Holds the byte constants of the reader's BLE messaging: end-of-transaction status codes with
 * their display texts, extension fragment headers, and fixed request and acknowledgement frames.
 * GetErrorMessage is the only method. It turns a status byte into a readable line by matching it
 * against the EOT codes and appending the matching MESSAGE_EOT text. Everything is static, so all
 * callers share the same arrays and strings.
 */
using System;
namespace QuaroFen.ArtemisManager.BleModule
{
    public static class BleMessages
    {
        /// <summary>
        /// The status codes are const rather than static readonly because the switch in
        /// GetErrorMessage accepts only constants as case labels. A new code needs both a case
        /// there and a MESSAGE_EOT string below.
        /// </summary>
        public const Byte EOT_UNKNOWN = 0x00;
        public const Byte EOT_SUCCESS = 0x01;
        public const Byte EOT_SAM_REJECTED = 0x02;
		public const Byte EOT_SAM_ANTIPASS_BACK_REJECTED = 0x03;
        public const Byte EOT_CON_TIMEOUT = 0x04;
        public const Byte EOT_FRAGMENT_TIMEOUT = 0x05;
        public const Byte EOT_MESSAGE_TIMEOUT = 0x06;
        public const Byte EOT_LENGTH_ERROR = 0x07;
        public const Byte EOT_DFU_ERROR = 0x08;
        public const Byte EOT_FLASH_ERROR = 0x09;
        public const Byte EOT_CONFIG_FORBIDDEN_ERROR = 0x0A;

        /// <summary>
        /// These are the parts of a fragment header. The FRAGMENT_* arrays below put EXTENSION_TYPE
        /// in the top three bits and one of these message kinds in the low five bits.
        /// </summary>
        public static readonly byte EXTENSION_TYPE = 0x07;
        public static readonly byte END_OF_TRANSACTION = 0x01;
        public static readonly byte FW_UPDATE = 0x02;
        public static readonly byte BOOTLOADER_READY = 0x03;
        public static readonly byte END_OF_IMAGE = 0x04;
        public static readonly byte CONFIGURATION = 0x05;

        public static readonly byte SWITCH_TO_BLE_FW_UPDATE_PROTOCOL_V2 = 0x02;

        /// <summary>
        /// These arrays are shared. readonly fixes only the reference, so a caller that writes into
        /// an element changes the frame for every later user. Copy an array before editing it.
        /// </summary>
        public static readonly byte[] REQUEST_INIT_FLASH = new byte[] { 0x84, 0x00 };
        public static readonly byte[] REQUEST_INIT_FLASH_ACK = new byte[] { 0x84, (byte)0x82, 0x00, 0x00 };
        public static readonly byte[] BEGIN_UPGRADE = new byte[] { 0xA1, 0x00 };
        public static readonly byte[] BEGIN_UPGRADE_ACK = new byte[] { 0xE1, 0x00 };
        public static readonly byte[] GET_NEXT_AVAILABLE_ADDRESS = new byte[] { 0x85, 0x00 };

        /// <summary>
        /// 0x07 &lt;&lt; 5 is 0xE0, so the first byte here is 0xE2, CONFIGURATION gives 0xE5 and
        /// END_OF_IMAGE gives 0xE4. These arrays depend on EXTENSION_TYPE and the kind bytes being
        /// declared above them, because static readonly fields initialise in text order. If those
        /// fields were moved below, they would still read 0 here.
        /// </summary>
        public static readonly byte[] FRAGMENT_FW_UPDATE = { (byte)((EXTENSION_TYPE << 5) | FW_UPDATE) };
        public static readonly byte[] FRAGMENT_FW_UPDATE_V2 = { (byte)((EXTENSION_TYPE << 5) | FW_UPDATE), SWITCH_TO_BLE_FW_UPDATE_PROTOCOL_V2 };
        public static readonly byte[] FRAGMENT_CONFIGURE_MODE = { (byte)((EXTENSION_TYPE << 5) | CONFIGURATION) };
        public static readonly byte[] FRAGMENT_END_OF_IMAGE = { (byte)((EXTENSION_TYPE << 5) | END_OF_IMAGE), 0x01 };

        /// <summary>
        /// Holds the same two bytes as REQUEST_INIT_FLASH.
        /// </summary>
        public static readonly byte[] REQUEST_GET_PROPERTIES = { 0x84, 0x00 };
        public static readonly byte[] REQUEST_GET_PROPERTIES2 = { 0x8C, 0x00 };

        public static string GetErrorMessage(byte status)
        {
            // The result is always this prefix followed by the status text. For example, 0x04
            // gives "End Of Transaction: CON TIMEOUT".
            string msg = string.Format("End Of Transaction: ");
            switch (status)
            {
                case EOT_UNKNOWN:
                    msg += MESSAGE_EOT_UNKNOWN;
                    break;

                case EOT_SUCCESS:
                    msg += MESSAGE_EOT_SUCCESS;
                    break;

                case EOT_SAM_REJECTED:
                    msg += MESSAGE_EOT_SAM_REJECTED;
                    break;

                case EOT_SAM_ANTIPASS_BACK_REJECTED:
                    msg += MESSAGE_EOT_SAM_ANTIPASS_BACK_REJECTED;
                    break;

                case EOT_CON_TIMEOUT:
                    msg += MESSAGE_EOT_CON_TIMEOUT;
                    break;

                case EOT_FRAGMENT_TIMEOUT:
                    msg += MESSAGE_EOT_FRAGMENT_TIMEOUT;
                    break;

                case EOT_MESSAGE_TIMEOUT:
                    msg += MESSAGE_EOT_MESSAGE_TIMEOUT;
                    break;

                case EOT_LENGTH_ERROR:
                    msg += MESSAGE_EOT_LENGTH_ERROR;
                    break;

                case EOT_DFU_ERROR:
                    msg += MESSAGE_EOT_DFU_ERROR;
                    break;

                case EOT_FLASH_ERROR:
                    msg += MESSAGE_EOT_FLASH_ERROR;
                    break;

                case EOT_CONFIG_FORBIDDEN_ERROR:
                    msg += MESSAGE_EOT_CONFIG_FORBIDDEN_ERROR;
                    break;

                default:
                    // A byte outside 0x00 to 0x0A is shown as two uppercase hex digits in
                    // brackets, so 0x0B becomes "End Of Transaction: (0x0B)".
                    msg += "(" + String.Format("0x{0:X2}", status) + ")";
                    break;
            }

            return msg;
        }

        /// <summary>
        /// These static readonly strings are initialised when the class is first used, before
        /// GetErrorMessage can run, so declaring them below the method does no harm. The text for
        /// the forbidden code leaves out the word CONFIG.
        /// </summary>
        public static readonly String MESSAGE_EOT_UNKNOWN = "UNKNOWN";
        public static readonly String MESSAGE_EOT_SUCCESS = "SUCCESS";
        public static readonly String MESSAGE_EOT_SAM_REJECTED = "SAM REJECTED";
        public static readonly String MESSAGE_EOT_SAM_ANTIPASS_BACK_REJECTED = "SAM ANTIPASS BACK REJECTED";
        public static readonly String MESSAGE_EOT_CON_TIMEOUT = "CON TIMEOUT";
        public static readonly String MESSAGE_EOT_FRAGMENT_TIMEOUT = "FRAGMENT TIMEOUT";
        public static readonly String MESSAGE_EOT_MESSAGE_TIMEOUT = "MESSAGE TIMEOUT";
        public static readonly String MESSAGE_EOT_LENGTH_ERROR = "LENGTH ERROR";
        public static readonly String MESSAGE_EOT_DFU_ERROR = "DFU ERROR";
        public static readonly String MESSAGE_EOT_FLASH_ERROR = "FLASH ERROR";
        public static readonly String MESSAGE_EOT_CONFIG_FORBIDDEN_ERROR = "FORBIDDEN ERROR";
    }
}
