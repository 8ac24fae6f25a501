namespace ELBETO.Sys
{
    /// <summary>
    /// Order of the bytes of a number: LittleEndian puts the least significant byte first,
    /// BigEndian the most significant byte first.
    /// </summary>
    public enum ByteOrdering
    {
        BigEndian,
        LittleEndian
    }
}
