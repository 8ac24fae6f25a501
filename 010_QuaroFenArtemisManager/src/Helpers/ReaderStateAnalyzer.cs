/*
 * Maps the AID in a window of a byte buffer to the reader state it selects. It compares the window
 * against the known AIDs one after another: the first match wins, and no match gives UnknownAID.
 */
using Plugin.CommunicationChannel.Abstractions;

namespace QuaroFen.ArtemisManager.Helpers
{
    public static class ReaderStateAnalyzer
    {
        public static ReaderState AnalyseAID(DeviceCommunicationType commType, byte[] aid, int offset, int length)
        {
            // Each check compares the constant from index 0 with the aid bytes from offset for
            // length, so offset and length must mark the AID inside the buffer.
            if (Util.Compare(Constants.AID.MOBILE_SEOS_ADMIN_CARD, 0, aid, offset, length))
            {
                return ReaderState.MobileSeosAdminCardAuthentication;
            }
            else if (Util.Compare(Constants.AID.OPERATION_SELECTOR, 0, aid, offset, length))
            {
                return ReaderState.MobileSeosAdminCardOperation;
            }
            else if (Util.Compare(Constants.AID.OPERATION_SELECTOR_POST_RESET, 0, aid, offset, length))
            {
                return ReaderState.MobileSeosAdminCardOperationPostReset;
            }
            else if (Util.Compare(Constants.AID.PASSTHROUGH, 0, aid, offset, length))
            {
                // The same passthrough AID leads to a BLE UART state over BLE and to the NFC state
                // over any other transport.
                if (commType == DeviceCommunicationType.BLE)
                    return ReaderState.BleUartPassThrough;
                else
                    return ReaderState.NfcPassThrough;
            }
            else if (Util.Compare(Constants.AID.LEGACY_PASSTHROUGH, 0, aid, offset, length))
            {
                return ReaderState.BleUartLegacyPassThrough;
            }
            else if (Util.Compare(Constants.AID.BLE_CORE_UPDATER, 0, aid, offset, length))
            {
                return ReaderState.BleCoreBootloadMode;
            }
            else if (Util.Compare(Constants.AID.NFC_CORE_UPDATER, 0, aid, offset, length))
            {
                // Both NFC core updater AIDs lead to the same bootload state.
                return ReaderState.NfcCoreBootloadMode;
            }
            else if (Util.Compare(Constants.AID.NFC_OEM_CORE_UPDATER, 0, aid, offset, length))
            {
                return ReaderState.NfcCoreBootloadMode;
            }
            else if (Util.Compare(Constants.AID.SAM_UPDATER, 0, aid, offset, length))
            {
                return ReaderState.SamBootloadMode;
            }
            else if (Util.Compare(Constants.AID.STANDARD_SEOS, 0, aid, offset, length))
            {
                return ReaderState.StandardSeosAuthentication;
            }

            // An unknown AID is returned as a state instead of raising an error.
            return ReaderState.UnknownAID;
        }
    }
}
