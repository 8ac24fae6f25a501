/*
 * Protocol whose classification is fixed to high frequency for any given frame type.
 */
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Protocols
{
    public class HFProtocol : Protocol
    {
        public HFProtocol(FrameProtocol.EnumType type)
            : base(type, Classification.HighFrequency)
        { }
    }
}
