// Stand-in for DevExpress.XtraEditors.SimpleButton: a Windows Forms Button.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class SimpleButton : Button
    {
    }
}
