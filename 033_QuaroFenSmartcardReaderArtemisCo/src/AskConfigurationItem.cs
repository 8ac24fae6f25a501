/*
 * Builds an ASK item whose value is one parity digit ("1" or "0") followed by the format byte as
 * two hex digits.
 */
using System;
using QuaroFen.Smartcard.Reader.Artemis;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    public class AskConfigurationItem : ConfigurationItem
    {
        /// <summary>
        /// For example, parity on with a format byte of 0x0C gives "10C".
        /// </summary>
        public AskConfigurationItem(Boolean enableParity, AskFormat format)
            : base(MobileIdConfigurator.OID_ASK_CONFIGURATION, (enableParity ? "1" : "0") + ((byte) format).ToString("X2"))
        { 
        }
    }
}
