/*
 * Wraps a given OID and value as a reader configuration item whose Parse does nothing, so the
 * value is never decoded.
 */
namespace QuaroFen.ArtemisManager.Configuration
{
    public class GenericConfigurationItem : BaseReaderConfigurationItem
    {
        public GenericConfigurationItem(string oid, string value, string description = "")
        {
            OID = oid;

            Value = value;
        }

        protected override void Parse(string value)
        {
        }
    }
}
