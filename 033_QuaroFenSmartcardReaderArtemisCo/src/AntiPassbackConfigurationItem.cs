using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;
using QuaroFen.Smartcard.CardEdge.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Builds the anti-passback entry either in the older single-flag form or in the newer form
    /// with separate PACS and CSN flags.
    /// </summary>
    public class AntiPassbackConfigurationItem : ConfigurationItem
    {
        /// <summary>
        /// Default constructor for AntiPassbackConfigurationItem
        /// </summary>
        /// <param name="period">Period is specified in tenth of a second</param>
        /// <param name="enable">if true, enable AntiPassback otherwise disable it</param>
        /// <param name="slidingWindow">if true, period is a sliding window</param>
        public AntiPassbackConfigurationItem(uint period, bool enable, bool slidingWindow)
            : base(MobileIdConfigurator.OID_C4_TEST_APB_STATUS, period.ToString("X8") + (enable ? "1" : "0") + (slidingWindow ? "1" : "0"))
        {
        }

        /// <summary>
        /// This constructor is used for Artemis V1.3 and higher
        /// </summary>
        /// <param name="period"></param>
        /// <param name="pacsEnable"></param>
        /// <param name="csnEnable"></param>
        /// <param name="slidingWindow"></param>
        public AntiPassbackConfigurationItem(uint period, bool pacsEnable, bool csnEnable, bool slidingWindow)
            : base(MobileIdConfigurator.OID_APB_CONFIGURATION)
        {
            // Bit 0 of the enable byte turns on the PACS check and bit 1 the CSN check, so both
            // set gives 0x03.
            byte enableByte = 0;
            if (pacsEnable)
            {
                enableByte |= 0x01;
            }
            if (csnEnable)
            {
                enableByte |= 0x02;
            }
            // The value is 8 hex digits of period, 2 of enable flags and 1 of sliding window; for
            // example period 50, PACS and CSN on, sliding gives "00000032031".
            Value = period.ToString("X8") + enableByte.ToString("X2") + (slidingWindow ? "1" : "0");
        }
    }
}
