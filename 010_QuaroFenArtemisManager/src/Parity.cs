/*
 * Serial parity codes start at 1, so 0 is not a defined member.
 */
namespace QuaroFen.ArtemisManager
{
    public enum Parity : byte
    {
        None = 1,
        Even = 2,
        Odd = 3
    }
}
