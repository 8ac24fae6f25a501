namespace QuaroFen.ArtemisManager.Interfaces
{
    /// <summary>
    /// Battery status interface.
    /// </summary>
    public interface IBattery
    {
        /// <summary>
        /// Gets the battery charge level, between 0 -1.
        /// </summary>
        /// <value>The charge level.</value>
        double ChargeLevel { get; }
    }
}
