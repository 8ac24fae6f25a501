namespace ELBETO.Sys
{
    /// <summary>
    /// Order of the bits in a bit array: LittleEndian puts bit 0 first, BigEndian puts the most
    /// significant bit first.
    /// </summary>
    public enum BitOrdering
    {
        BigEndian,
        LittleEndian
    }
}
