/*
 * Sends a local status request with an empty payload; FromXml ignores its fragment and returns a
 * fresh instance.
 */
namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class LocalStatusReportRequest : OSDPMessage
	{
		public LocalStatusReportRequest()
			: base((byte)CommandCode.LOCAL_STATUS_REPORT)
		{
			data = new byte[0];
		}

		public static LocalStatusReportRequest FromXml(string xmlFragment)
		{
			return new LocalStatusReportRequest();
		}
	}
}
