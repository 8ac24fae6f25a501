/*
 * Describes an Xfer film by string, enum name and device ID, with a list of card defaults, each
 * holding a description, a card type and three integer values.
 */
using HDP6600.Shared;
using System.Collections.Generic;

namespace HDP6600.DriverUI.dvm
{
    /// <summary>
    /// Alt Typed Definitions for RipConfig Settings extension
    /// </summary>
    public class RipConfigXferFilm
    {
        public string Value;
        public RipXferFilmName eName;
        public class CardDefaults
        {
            public string Description;
            public RipCardType eName;
            public int temp;
            public int dwell;
            public int dwell2;
        }
        /// <summary>
        /// Starts empty, so a new instance has no card defaults but a usable list.
        /// </summary>
        public List<CardDefaults> lstDefaults = new List<CardDefaults>();
        public int DeviceID;
        public override string ToString()
        {
            return Value;
        }
    }
}
