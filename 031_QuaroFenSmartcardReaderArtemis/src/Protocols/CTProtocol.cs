using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Protocols
{
    /// <summary>
    /// Protocol classed as contact; the factory only uses it for CT.
    /// </summary>
    public class CTProtocol : Protocol
    {
        public CTProtocol(FrameProtocol.EnumType type)
            : base(type, Classification.Contact)
        { }
    }
}
