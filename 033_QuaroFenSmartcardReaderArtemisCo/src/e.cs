namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Lookup of the key-set texts by number.
    /// </summary>
    internal static class e
    {
        internal static string q(int id)
        {
            return id.ToString();
        }
    }
}
