// Stand-in for DevExpress.XtraEditors.XtraUserControl: the base of the printer-control panels, a
// Windows Forms UserControl.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
    }
}
