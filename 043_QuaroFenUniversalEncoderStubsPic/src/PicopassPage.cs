namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// This class represents a page of the Picopass data model on a specific book.  Each page has 8 bytes.  
    /// </summary>
    public class PicopassPage
    {
        private PicopassPageIndex _pageIndex;
        private bool _isConfigured;
        private byte[] _pageData;

        internal PicopassPage(PicopassPageIndex pageIndex, byte[] page)
        {
            // The array passed in is kept as is and returned by ConfigurationBlock, so changes to
            // it show through this page.
            _pageData = page;
            _pageIndex = pageIndex;
            // The page counts as configured only when the top bit of byte 7 is clear; 0x80 or
            // higher in that byte means not configured.
            _isConfigured = ((page[7] & 0x80) == 0x80) ? false : true;
        }

        /// <summary>
        /// Returns if the page is Secure Read/Write configured.
        /// </summary>
        public bool IsConfigured
        {
            get
            {
                return _isConfigured;
            }
        }

        /// <summary>
        /// Returns the index of the page this object represets.  
        /// </summary>
        public PicopassPageIndex PageIndex
        {
            get
            {
                return _pageIndex;
            }
        }
        
        /// <summary>
        /// Returns the configuration block of the page this object represents.
        /// </summary>
        public byte[] ConfigurationBlock
        {
            get
            {
                return _pageData;
            }
        }
    }
}
