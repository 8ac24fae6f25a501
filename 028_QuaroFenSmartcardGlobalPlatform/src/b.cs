/// <summary>
/// Lookup of the hidden texts: the text of a key is its number.
/// </summary>
internal static class b
{
    internal static string o(int id)
    {
        return id.ToString();
    }
}
