// Stand-in for DevExpress.XtraTab.XtraTabPage: a Windows Forms TabPage that its XtraTabControl
// shows or hides by PageVisible, with the page client's back colour taken from its appearance.
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : System.Windows.Forms.TabPage
    {
        private bool _pageVisible = true;

        public XtraTabPage()
        {
            Appearance = new PageAppearance(ApplyAppearance);
        }

        public PageAppearance Appearance { get; private set; }

        public bool PageVisible
        {
            get { return _pageVisible; }
            set
            {
                _pageVisible = value;
                OwnerControl?.UpdatePages();
            }
        }

        internal XtraTabControl OwnerControl { get; set; }

        private void ApplyAppearance()
        {
            if (Appearance != null && Appearance.PageClient.Options.UseBackColor)
                BackColor = Appearance.PageClient.BackColor;
        }
    }

    public class PageAppearance
    {
        public PageAppearance(System.Action changed)
        {
            PageClient = new AppearanceObject(changed);
        }

        public AppearanceObject PageClient { get; private set; }
    }
}
