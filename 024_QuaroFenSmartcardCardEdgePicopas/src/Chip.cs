namespace QuaroFen.Smartcard.CardEdge.Picopass
{
    using System.Collections.Generic;

    /// <summary>
    /// Memory map of a Picopass chip: books of pages of 8-byte blocks.
    /// </summary>
    public class Chip
    {
        private readonly List<Book> m_books = new List<Book>();

        public void AddBook(Book book)
        {
            m_books.Add(book);
        }

        public int BookCount
        {
            get { return m_books.Count; }
        }

        public Book this[int index]
        {
            get { return m_books[index]; }
        }

        /// <summary>
        /// Size of all pages of all books, 64 bits per block.
        /// </summary>
        public int SizeInBits
        {
            get
            {
                int blocks = 0;
                foreach (Book book in m_books)
                    for (int i = 0; i < book.PageCount; i++)
                        blocks += book[i].BlockCount;
                return blocks * 64;
            }
        }
    }
}
