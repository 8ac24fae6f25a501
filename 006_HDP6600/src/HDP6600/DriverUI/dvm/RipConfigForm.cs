using HDP6600.Shared;
using System.Drawing;

namespace HDP6600.DriverUI.dvm
{
    /// <summary>
    /// Rip.INI Form segment - binds a form node value with supplied name (enum) of forms format
    /// Supplied property names use name as seen in printer driver
    /// </summary>
    public class RipConfigForm
    {
        /// <summary>
        /// Property value/string as defined in rip.ini
        /// </summary>
        public string Value;
        /// <summary>
        /// Form number (of form conifg file value) used as driver to form file binding
        /// </summary>
        public RipForms eName;
        /// <summary>
        /// Size of exported form form rip.ini
        /// </summary>
        public Size FormSize;
        /// <summary>
        /// Image area as exported in rip form - effectevly defines the printable area - (in portrait view, x,y = 0,0)
        /// </summary>
        public Rectangle ImageArea;
        /// <summary>
        /// Keeps the parsed form values exactly as given, with no validation.
        /// </summary>
        public RipConfigForm(string frmValue, RipForms frmeName, Size frmSize, Rectangle frmImageArea)
        {
            Value = frmValue;
            eName = frmeName;
            FormSize = frmSize;
            ImageArea = frmImageArea;
        }
    }
} // namespace HDP6600.DriverUI.dvm
