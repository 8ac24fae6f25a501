/*
 * Decodes software-charging license strings into ASN.1 license payload objects; each factory
 * instance is built with one core board revision.
 */
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Asn1.Messaging.Artemis.Support;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class SoftChargingDecoderFactory
    {
        private CoreBoardRev.EnumType m_boardRevision;

        public SoftChargingDecoderFactory(CoreBoardRev.EnumType boardRevision)
        {
            m_boardRevision = boardRevision;
        }

        public Asn1.ConfigurationItems.SoftwareChargingLicensePayload CreateDecoder(string licenseValue)
        {
            // Decoding goes through MessageBuilder.Create() on every call, and the generic
            // argument chooses the payload type.
            return MessageBuilder.Create().DecodeAny<Asn1.ConfigurationItems.SoftwareChargingLicensePayload>(licenseValue);
        }
    }
}
