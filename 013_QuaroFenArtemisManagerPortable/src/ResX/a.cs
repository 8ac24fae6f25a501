namespace QuaroFen.ArtemisManager.Portable.ResX
{
    /// <summary>
    /// Texts looked up by short keys. A key stands for the number of its text: the key's letters
    /// read as a number with a = 1 ... z = 26 in base 26, given back as text.
    /// </summary>
    internal static class a
    {
        internal static string ig()
        {
            return Lookup(nameof(ig));
        }

        private static string Lookup(string key)
        {
            long number = 0;
            foreach (char letter in key)
            {
                number = number * 26 + (letter - 'a' + 1);
            }
            return number.ToString();
        }
    }
}
