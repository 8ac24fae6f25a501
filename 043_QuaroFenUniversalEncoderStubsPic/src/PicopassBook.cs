using System.Collections.Generic;

namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// This class represents a book of the Picopass data model.  Each book has 8 pages.  
    /// </summary>
    public class PicopassBook
    {
        private PicopassBookIndex _bookIndex;
        private List<PicopassPage> _pages;

        internal PicopassBook(PicopassBookIndex bookIndex, byte[] dataModel)
        {
            _bookIndex = bookIndex;
            _pages = new List<PicopassPage>();

            byte pageIndex = 0;
            // The model is cut into 8-byte pages in order, so page N holds bytes N*8 to N*8+7 of
            // the model; 64 bytes give pages 0 to 7.
            for (int i = 0; i < dataModel.Length; i = i + 8)
            {
                byte[] page = new byte[8];
                // A model whose length is not a multiple of 8 makes this copy throw on the last,
                // short page.
                System.Array.Copy(dataModel, i, page, 0, page.Length);
                // The page index counts up from 0 with each slice, so the list order matches the
                // card's page order.
                _pages.Add(new PicopassPage((PicopassPageIndex)pageIndex, page));
                pageIndex++;
            }
        }

        /// <summary>
        /// The Book Number being represented.
        /// </summary>
        public PicopassBookIndex BookIndex
        {
            get
            {
                return _bookIndex;
            }
        }

        /// <summary>
        /// Returns the collection of pages in this book.
        /// </summary>
        public List<PicopassPage> Pages
        {
            get
            {
                return _pages;
            }
        }
    }
}
