/*
 * A ConfigType that adds a string of flag values and an optional flag-enabled string, passing the
 * common fields to the base.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    public class FlagConfigType : ConfigType
    {
        public string FlagValues;
        /// <summary>
        /// Stays null unless the eight-argument constructor is used or it is assigned directly.
        /// </summary>
        public string FlagsEnabled;

        public FlagConfigType(ConfigDataType type, string uniqueId, string label, string defaultValue, string flagValues)
            : base(type, uniqueId, label, defaultValue)
        {
            this.FlagValues = flagValues;
        }

        /// <summary>
        /// Same as the shorter constructor, but also forwards the enabled and visible strings to
        /// the base.
        /// </summary>
        public FlagConfigType(ConfigDataType type, string uniqueId, string label, string defaultValue, string enabled, string visible, string flagValues)
            : base(type, uniqueId, label, defaultValue, enabled, visible)
        {
            this.FlagValues = flagValues;
        }

        public FlagConfigType(ConfigDataType type, string uniqueId, string label, string defaultValue, string enabled, string visible, string flagValues, string flagsEnabled)
            : base(type, uniqueId, label, defaultValue, enabled, visible)
        {
            this.FlagValues = flagValues;
            this.FlagsEnabled = flagsEnabled;
        }
    }
}
