// Stand-in for DevExpress.XtraTab.XtraTabControl and its page collection: a Windows Forms
// TabControl that keeps every page it was given and shows only the pages whose PageVisible is set,
// in the order they were added.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private XtraTabPage _selectedPage;
        private XtraTabPage _shownPage;

        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
        }

        public new XtraTabPageCollection TabPages { get; private set; }

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set
            {
                _selectedPage = value;
                if (base.TabPages.Contains(value))
                    SelectedTab = value;
            }
        }

        public event TabPageChangedEventHandler SelectedPageChanged;

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }

        /// <summary>
        /// Adds the visible pages that are not shown yet at their place and removes the hidden
        /// ones.
        /// </summary>
        internal void UpdatePages()
        {
            var index = 0;
            foreach (XtraTabPage page in TabPages)
            {
                if (!page.PageVisible)
                {
                    base.TabPages.Remove(page);
                    continue;
                }
                if (!base.TabPages.Contains(page))
                    base.TabPages.Insert(index, page);
                index++;
            }
            if (_selectedPage != null && base.TabPages.Contains(_selectedPage))
                SelectedTab = _selectedPage;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var prevPage = _shownPage;
            _shownPage = SelectedTab as XtraTabPage;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prevPage, _shownPage));
        }
    }

    /// <summary>
    /// Only AddRange and enumeration are offered here; DevExpress's page collection also has Add,
    /// Remove, Count and an indexer.
    /// </summary>
    public class XtraTabPageCollection : IEnumerable
    {
        private readonly XtraTabControl _owner;
        private readonly List<XtraTabPage> _pages = new List<XtraTabPage>();

        public XtraTabPageCollection(XtraTabControl owner)
        {
            _owner = owner;
        }

        public void AddRange(XtraTabPage[] pages)
        {
            foreach (var page in pages)
            {
                page.OwnerControl = _owner;
                _pages.Add(page);
            }
            _owner.UpdatePages();
        }

        public IEnumerator GetEnumerator()
        {
            return _pages.GetEnumerator();
        }
    }
}
