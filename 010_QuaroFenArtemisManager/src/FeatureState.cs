namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// State of the reader's feature, support or not
    /// </summary>
    public enum FeatureState
    {
        /// <summary>
        /// NotSupported is 0, so an uninitialised field reads as not supported rather than
        /// NotDetermined.
        /// </summary>
        NotSupported,
        HasSupport,
        NotDetermined,
    }
}
