namespace QuaroFen.UniversalEncoder.Stubs.PicopassProgrammer
{
    /// <summary>
    /// Book number of the Picopass data model, sent as one byte.
    /// </summary>
    public enum PicopassBookIndex : byte
    {
        Book_0 = 0,
        Book_1 = 1
    }
}
