/*
 * Pairs a laminate string with its enum name and device ID.
 */
using HDP6600.Shared;

namespace HDP6600.DriverUI.dvm
{
    public class RipConfigLaminate
    {
        public string Value;
        public RipLaminateName eName;
        public int DeviceID;
        /// <summary>
        /// Returns Value unchanged.
        /// </summary>
        public override string ToString()
        {
            return Value;
        }
    }
}
