/*
 * Protocol whose classification is fixed to low frequency for any given frame type.
 */
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Protocols
{
    public class LFProtocol : Protocol
    {
        public LFProtocol(FrameProtocol.EnumType type)
            : base(type, Classification.LowFrequency)
        { }
    }
}
