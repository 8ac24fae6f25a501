/// <summary>
/// The p lookup used by the MIFARE programmer: it gives the key's number as text.
/// </summary>
internal static partial class StringLookup
{
    internal static string p(int id)
    {
        return id.ToString();
    }
}
