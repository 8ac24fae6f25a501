/*
 * Builds the Mifare read-output-format command value: "1" or "0" for useMad, then startBlock and
 * keyType as two lowercase hex digits each, then madAid as hex; true, 4, 1 gives "10401" followed
 * by the AID.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    public class MifareSioConfigurationItem : ConfigurationItem
    {
        public MifareSioConfigurationItem(bool useMad, byte startBlock, byte keyType, byte[] madAid)
            : base(COMMAND_CODE_READ_MIFARE_OUTPUT_FORMAT, (useMad ? "1" : "0")
                                                 + startBlock.ToString("x2")
                                                 + keyType.ToString("x2")
                                                 + Util.ByteArrayToHexString(madAid))
        { }
    }
}
