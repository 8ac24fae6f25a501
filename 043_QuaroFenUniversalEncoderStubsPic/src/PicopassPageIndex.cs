namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Page number within a Picopass book (8 pages), sent as one byte.
    /// </summary>
    public enum PicopassPageIndex : byte
    {
        Page_0 = 0,
        Page_1 = 1,
        Page_2 = 2,
        Page_3 = 3,
        Page_4 = 4,
        Page_5 = 5,
        Page_6 = 6,
        Page_7 = 7
    }
}
