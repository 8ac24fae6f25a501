/*
 * Describes a ribbon by string, enum name, device ID, part numbers and grade, with a list of
 * panels, each holding a color, a composition, a device ID and options.
 */
using HDP6600.Shared;
using System.Collections.Generic;

namespace HDP6600.DriverUI.dvm
{
    public class RipConfigRibbon
    {
        public string Value;
        public RipRibbonName eName;
        public class Panel
        {
            public RipPanelColor eColor;
            public int DeviceID;
            public RipPanelComposition eComposition;
            /// <summary>
            /// Starts as an empty list for each panel, so options can be added without a null
            /// check.
            /// </summary>
            public List<RipPanelOption> Options = new List<RipPanelOption>();
        }
        /// <summary>
        /// Starts empty, so a new ribbon has no panels but a usable list.
        /// </summary>
        public List<Panel> Panels = new List<Panel>();
        public int DeviceID;
        public string PartNumber;
        public string OEMPartNumber;
        public string Grade;
        public override string ToString()
        {
            return Value;
        }
    }
}
