/*
 * Sends an input status request with an empty payload; FromXml ignores its fragment and returns a
 * fresh instance.
 */
namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class InputStatusReportRequest : OSDPMessage
	{
		public InputStatusReportRequest()
			: base((byte)CommandCode.INPUT_STATUS_REPORT)
		{
			data = new byte[0];
		}

		public static InputStatusReportRequest FromXml(string xmlFragment)
		{
			return new InputStatusReportRequest();
		}
	}
}
