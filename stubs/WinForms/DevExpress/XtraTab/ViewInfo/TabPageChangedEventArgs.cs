// Stand-in for DevExpress.XtraTab.ViewInfo.TabPageChangedEventArgs: the page shown before and
// after a change of the selected tab.
using System;

namespace DevExpress.XtraTab.ViewInfo
{
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page)
        {
            PrevPage = prevPage;
            Page = page;
        }

        public XtraTabPage PrevPage { get; private set; }

        public XtraTabPage Page { get; private set; }
    }
}
