using System.Xml;

namespace QuaroFen.OSDP
{
    /// <summary>
    /// 07060612 Table 20 Controlled (Synchronous)
    /// Device Identification Report Command.<br />
    /// This is a command message.
    /// </summary>
    [OSDPMessage(OSDPMessageType.Command)]
    public class DeviceIDCommand: OSDPMessage
    {
        ///<summary>
        ///Construcot of Device Identification  Report Command.
        ///</summary>
        ///<example>
        ///<code source="..\..\Tests\Code\Communication\DeviceIdCmd.cs" region="DeviceIdCmd" lang="cs" />
        ///</example>
        public DeviceIDCommand()
            : base((byte)CommandCode.ID_REPORT)
        {
            // The payload holds only the one request code byte.
            data = new byte[1];
        }
        /// <summary>
        /// OSDP Request Code.<br />
        /// indicates the report requested.
        /// </summary>
        public byte RequestCode
        {
            get { return data[0]; }
            set { data[0] = value; }
        }

        /// <summary>
        /// Deserializes given XML fragment and constructs an object
        /// of this class.
        /// </summary>
        /// <param name="xmlFragment">XML fragment to deserialize</param>
        /// <returns>The deserialized message</returns>
        /// <example>
        /// <code source="..\..\Tests\Code\Communication\DeviceIdCmd.cs" region="DeviceIdCmdFromXml" lang="cs" />
        /// </example> 
        public static DeviceIDCommand FromXml(string xmlFragment)
        {
            XmlDocument temp = new XmlDocument();
            temp.LoadXml(xmlFragment);
            // The root element must carry exactly this name, spelling included. If no element
            // matches, root is null and the lookup below receives null.
            XmlNode root = temp.SelectSingleNode("OSDPCommand_DeviceIdenitificationReport");

            DeviceIDCommand message = new DeviceIDCommand();
            // Only RequestCode is read from the fragment; any other elements are ignored.
            message.RequestCode = GetByteValue(root, "RequestCode");
            return message;
        }
    }
}
