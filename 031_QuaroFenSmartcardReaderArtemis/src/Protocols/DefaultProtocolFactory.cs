/*
 * Maps a frame protocol enum value to a Protocol subclass that records its frequency class, and
 * lists one instance per known value. Get picks the subclass from the enum value alone. GetAll
 * calls Get for a fixed list of values, so its instances follow the same mapping and are built
 * fresh each time the sequence is enumerated.
 */
using System.Collections.Generic;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.Reader.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Protocols
{
    public class DefaultProtocolFactory : IProtocolFactory
    {       
        public Protocol Get(FrameProtocol.EnumType type)
        {
            // Stays null for AUTO, which has no case that builds a protocol, so callers get null
            // back for it.
            Protocol retVal = null;
            switch(type)
            {
                // These seven values, including the upper-case MAGSTRIPE variants, are classed as
                // low frequency; the separate MagStripe value below is not.
                case FrameProtocol.EnumType.ElbeTo:
                case FrameProtocol.EnumType.iClass_CCM:
                case FrameProtocol.EnumType.iClassHandler:
                case FrameProtocol.EnumType.iClassPicopass:
                case FrameProtocol.EnumType.MAGSTRIPE:
                case FrameProtocol.EnumType.Unify:
                case FrameProtocol.EnumType.MAGSTRIPE_TICKET_PROCESSING:
                    retVal = new LFProtocol(type);
                    break;
                case FrameProtocol.EnumType.CT:
                    retVal = new CTProtocol(type);
                    break;
                case FrameProtocol.EnumType.MagStripe:
                    retVal = new MagStripeProtocol(type);
                    break;
                case FrameProtocol.EnumType.AUTO:
                    break;
                // Any value not named above, such as A14 or VF, falls through to high frequency.
                default:
                    retVal = new HFProtocol(type);
                    break;
            }
            return retVal;
        }            

        public IEnumerable<Protocol> GetAll()
        {
            // The first element is null because Get returns null for AUTO.
            yield return Get(FrameProtocol.EnumType.AUTO);
            yield return Get(FrameProtocol.EnumType.A14);
            yield return Get(FrameProtocol.EnumType.A4);
            yield return Get(FrameProtocol.EnumType.ElbeTo);
            yield return Get(FrameProtocol.EnumType.Unify);
            yield return Get(FrameProtocol.EnumType.iClassPicopass);
            yield return Get(FrameProtocol.EnumType.iClass_CCM);
            yield return Get(FrameProtocol.EnumType.iClassHandler);
            yield return Get(FrameProtocol.EnumType.CT);
            yield return Get(FrameProtocol.EnumType.MagStripe);
            yield return Get(FrameProtocol.EnumType.MAGSTRIPE);
            yield return Get(FrameProtocol.EnumType.MAGSTRIPE_TICKET_PROCESSING);
            yield return Get(FrameProtocol.EnumType.A16);
            yield return Get(FrameProtocol.EnumType.VF);
        }
    }    
}
