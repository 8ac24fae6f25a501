/*
 * Reply type for the extended-read code, with no payload accessors of its own.
 */
namespace QuaroFen.OSDP
{
	[OSDPMessageAttribute(OSDPMessageType.Reply)]
	public class ExtendedReadReply : OSDPMessage
	{
		public ExtendedReadReply() : base((byte)ReplyCode.EXTENDED_READ)
		{
		}
	}
}
