/*
 * Memory capacity labels with implicit values counting up from Unknown = 0.
 */
namespace QuaroFen.Smartcard.Media
{
    public enum MemorySize
    {
        Unknown,
        _18k,
        _36k,
        _40k,
        _72k,
        _80k,
        _128k
    };
}
