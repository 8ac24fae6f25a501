namespace QuaroFen.OSDP
{
    /// <summary>
    /// 07060612 Table 14 Controlled (Synchronous)
    /// General Acknowledge reply message.<br />
    /// This is a reply message.
    /// </summary>
    [OSDPMessage(OSDPMessageType.Reply)]
    public class GeneralAcknowledgeReply : OSDPMessage
    {
        ///<summary>
        ///Construcot of General Acknowledge reply.
        ///</summary>
        ///<example>
        ///<code source="..\..\Tests\Code\Comunication\NAKReply.cs" region="NAKReply" lang="cs" />
        ///</example>
        public GeneralAcknowledgeReply()
            : base((byte)ReplyCode.GENERAL_ACK)
        {
            // An acknowledgement carries no fields, so the payload is empty rather than null, and
            // code that reads its length sees zero.
            data = new byte[0];
        }
    }
}
