/*
 * A ConfigType that also stores a string of allowed enum values. Both constructors pass the common
 * fields to the base, and the second also passes enabled and visible strings; EnumValues stays
 * publicly writable.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    public class EnumConfigType : ConfigType
    {
        public string EnumValues;

        public EnumConfigType(ConfigDataType type, string uniqueId, string label, string defaultValue, string enumValues)
            : base(type, uniqueId, label, defaultValue)
        {
            this.EnumValues = enumValues;
        }

        public EnumConfigType(ConfigDataType type, string uniqueId, string label, string defaultValue, string enabled, string visible, string enumValues)
            : base(type, uniqueId, label, defaultValue, enabled, visible)
        {
            this.EnumValues = enumValues;
        }
    }
}
