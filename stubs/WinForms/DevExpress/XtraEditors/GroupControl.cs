// Stand-in for DevExpress.XtraEditors.GroupControl: a Windows Forms GroupBox whose
// ISupportInitialize brackets suspend its layout.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }
    }
}
