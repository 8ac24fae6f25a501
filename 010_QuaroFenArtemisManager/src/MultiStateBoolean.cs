namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// State of the toggle, yes, no or not determined yet
    /// </summary>
    public enum MultiStateBoolean
    {
        /// <summary>
        /// Yes is 0, so the default value means Yes rather than NotDetermined.
        /// </summary>
        Yes,
        No,
        NotDetermined,
        CanNotDetermine,
        MS_FALSE = No,
    }
}
