/// <summary>
/// Lookup of the hidden texts: the text of a key is its number.
/// </summary>
internal static class StringTable
{
    internal static string i(int id)
    {
        return id.ToString();
    }
}
