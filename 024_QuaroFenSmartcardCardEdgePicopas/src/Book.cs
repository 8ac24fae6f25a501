namespace QuaroFen.Smartcard.CardEdge.Picopass
{
    using System.Collections.Generic;

    /// <summary>
    /// A book of a Picopass chip: one 16 kbit page, eight 2 kbit pages or one 2 kbit page.
    /// </summary>
    public class Book
    {
        private readonly Picopass m_picopass;
        private readonly List<Page> m_pages = new List<Page>();

        public Book(Picopass picopass)
        {
            m_picopass = picopass;
        }

        /// <summary>
        /// The card edge that holds this book.
        /// </summary>
        public Picopass Picopass
        {
            get { return m_picopass; }
        }

        public void AddPage(Page page)
        {
            m_pages.Add(page);
        }

        public int PageCount
        {
            get { return m_pages.Count; }
        }

        public Page this[int index]
        {
            get { return m_pages[index]; }
        }

        public MemoryLayout MemoryLayout
        {
            get
            {
                if (m_pages.Count > 1)
                    return MemoryLayout.Layout_8x2;
                return m_pages[0].BlockCount > 32 ? MemoryLayout.Layout_1x16 : MemoryLayout.Layout_1x2;
            }
        }
    }
}
