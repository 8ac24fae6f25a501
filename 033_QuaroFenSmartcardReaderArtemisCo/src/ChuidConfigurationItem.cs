/*
 * Builds the CHUID item value by joining the hex text of primaryFid and then secondaryFid,
 * followed by fipsOutput and fascnFormat, each as two uppercase hex digits.
 */
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    public class ChuidConfigurationItem : ConfigurationItem
    {
        public ChuidConfigurationItem(byte[] primaryFid, byte[] secondaryFid, FipsOuput fipsOutput, FascnFormat fascnFormat)
            : base(MobileIdConfigurator.OID_CHUID, Util.ByteArrayToHexString(primaryFid) + Util.ByteArrayToHexString(secondaryFid) + ((byte) fipsOutput).ToString("X2") + ((byte) fascnFormat).ToString("X2"))
        { }
    }
}
