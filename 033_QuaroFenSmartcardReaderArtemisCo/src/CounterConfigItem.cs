/*
 * Wraps a counter type and its value and turns them into a configuration entry. The entry's OID
 * comes from the counter type. Its value is an 8-byte record written as hex: seconds elapsed since
 * a fixed timestamp, followed by the counter value.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using System;

    public class CounterConfigItem
    {
        uint m_counterValue = 0;
        CounterType m_counter;

        public CounterConfigItem(CounterType type, uint value)
        {
            m_counterValue = value;
            m_counter = type;
        }

        public uint CounterValue { get { return m_counterValue; } }

        /// <summary>
        /// Returns the OID associated with the supplied counter.
        /// </summary>
        public static string GetCounterOID(CounterType counter)
        {
            // The counter type's byte value, formatted with the configuration hex format, is
            // appended to the counters OID base.
            return Constants.SETTINGS_COUNTERS_OID + ((byte)counter).ToString(ConfigurationItem.HexFormat);
        }

        public byte[] Encoded
        {
            get
            {
                byte[] result = new byte[8];
                // The local clock is read on every access, so Encoded and ToString can differ
                // between calls; the elapsed seconds are truncated to a uint.
                DateTime artemisTime = DateTime.Parse(Constants.ARTEMIS_SECURE_ELEMENT_FIRST_TIMESTAMP);
                DateTime now = DateTime.Now;
                TimeSpan timeDiff = now.Subtract(artemisTime);
                uint seconds = (uint)timeDiff.TotalSeconds;

                // Bytes 0-3 hold the seconds and bytes 4-7 the counter value, each written at
                // those offsets by SetUInt32.
                QuaroFen.Util.SetUInt32(result, 0, seconds);
                QuaroFen.Util.SetUInt32(result, 4, this.CounterValue);

                return result;
            }
        }

        public ConfigurationItem ConfigurationItem
        { get {
                string counterDesc = Util.GetEnumDescription(m_counter);
                // The value is re-encoded on each access, so it carries the time of that access.
                return new ConfigurationItem(GetCounterOID(m_counter), this.ToString(), counterDesc);
        } }

        public override string ToString()
        {
            return Util.ByteArrayToHexString(this.Encoded);
        }
    }
}
