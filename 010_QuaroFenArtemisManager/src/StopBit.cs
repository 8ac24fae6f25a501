/*
 * Stop-bit count; the member values equal the count, 1 or 2.
 */
namespace QuaroFen.ArtemisManager
{
    public enum StopBit : byte
    {
        One = 1,
        Two = 2
    }
}
