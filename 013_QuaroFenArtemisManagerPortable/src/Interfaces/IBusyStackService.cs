namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    /// <summary>
    /// The app's record of the busy indicators being shown; the inspection report resolves it.
    /// </summary>
    public interface IBusyStackService
    {
    }
}
