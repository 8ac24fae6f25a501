/*
 * Returns where the payload starts inside an APDU for the given transport.
 */
using Plugin.CommunicationChannel.Abstractions;

namespace QuaroFen.ArtemisManager.Helpers
{
    public static class PayloadUtils
    {
        public static int GetPayloadOffset(DeviceCommunicationType commType, byte[] apdu)
        {
            int offset = 0;
            if (commType == DeviceCommunicationType.USB)
            {
                offset = 6;
            }
            else
            {
                // apdu is read only off USB, and there it needs at least five bytes.
                if (apdu[4] == 0)
                    offset = 7;
                else
                    offset = 5;
            }

            return offset;
        }
    }
}
