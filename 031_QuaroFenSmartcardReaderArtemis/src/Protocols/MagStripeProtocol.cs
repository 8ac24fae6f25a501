/*
 * Protocol whose classification is fixed to MagStripe for any given frame type.
 */
using QuaroFen.Asn1.Messaging.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Protocols
{
    public class MagStripeProtocol : Protocol
    {
        public MagStripeProtocol(FrameProtocol.EnumType type)
            : base(type, Classification.MagStripe)
        { }
    }
}
