// Stand-in for DevExpress.XtraEditors.LabelControl: a Windows Forms Label that applies its
// Appearance (font, back colour, top alignment and word wrap).
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class LabelControl : Label
    {
        public LabelControl()
        {
            Appearance = new AppearanceObject(ApplyAppearance);
        }

        public AppearanceObject Appearance { get; private set; }

        private void ApplyAppearance()
        {
            if (Appearance == null)
                return;
            if (Appearance.Options.UseFont)
                Font = Appearance.Font;
            if (Appearance.Options.UseBackColor)
                BackColor = Appearance.BackColor;
            if (Appearance.Options.UseTextOptions)
            {
                if (Appearance.TextOptions.VAlignment == VertAlignment.Top)
                    TextAlign = ContentAlignment.TopLeft;
                // A wrapped label keeps the size it is given and breaks its text at words.
                if (Appearance.TextOptions.WordWrap == WordWrap.Wrap)
                    AutoSize = false;
            }
        }
    }
}
