/*
 * Plain data holder that pairs a card type string and enum with four integer settings.
 */
using HDP6600.Shared;

namespace HDP6600.DriverUI.dvm
{
    public class RipConfigCardType
    {
        public string Value;
        public RipCardType eName;
        public int temp;
        public int dwell;
        public int dwell2;
        public int delay;
        /// <summary>
        /// Returns Value unchanged.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }

}
