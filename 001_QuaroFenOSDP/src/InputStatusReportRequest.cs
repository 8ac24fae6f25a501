namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Command)]
	public class InputStatusReportRequest : OSDPMessage
	{
		public InputStatusReportRequest()
			: base(0x65)
		{
			data = new byte[0];
		}

		/// <summary>
		/// The fragment is not read, because the request carries no payload.
		/// </summary>
		public static InputStatusReportRequest FromXml(string xmlFragment)
		{
			return new InputStatusReportRequest();
		}
	}
}
