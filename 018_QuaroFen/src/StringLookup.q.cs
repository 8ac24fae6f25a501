/// <summary>
/// The q lookup used by the converters: it gives the key's number as text.
/// </summary>
internal static partial class StringLookup
{
    internal static string q(int id)
    {
        return id.ToString();
    }
}
