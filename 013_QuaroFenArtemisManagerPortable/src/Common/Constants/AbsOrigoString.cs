namespace QuaroFen.ArtemisManager.Common.Constants
{
    /// <summary>
    /// Message texts shown by the first-run screens.
    /// </summary>
    public static class AbsOrigoString
    {
        public const string NO_INTERNET = "There does not seem to be an internet connection !";
    }
}
