using ModelExtenderPlugin;

namespace Model_HDP6600
{
    /// <summary>
    /// One row of the status and error tables: the printer's code, the string ID that forms the
    /// resource keys "Event_&lt;StringID&gt;_...", the device status or response type it maps to,
    /// and the printer's own name for the code.
    /// </summary>
    public class QueryEvent
    {
        /// <summary>
        /// Device status row. Its response type stays unknown.
        /// </summary>
        public QueryEvent(int nDeviceID, string strStringID, DeviceStatus eDevStatus, string strName)
        {
            DeviceID = nDeviceID;
            StringID = strStringID;
            DevStatus = eDevStatus;
            Response = ResponseType.unknown;
            Name = strName;
        }

        /// <summary>
        /// Job status or error row. Its device status stays unknown.
        /// </summary>
        public QueryEvent(int nDeviceID, string strStringID, ResponseType eResponseType, string strName)
        {
            DeviceID = nDeviceID;
            StringID = strStringID;
            Response = eResponseType;
            DevStatus = DeviceStatus.unknown;
            Name = strName;
        }

        public int DeviceID { get; private set; }
        public string StringID { get; private set; }
        public ResponseType Response { get; private set; }
        public DeviceStatus DevStatus { get; private set; }
        public string Name { get; private set; }
    }
}
