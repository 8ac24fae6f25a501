using QuaroFen.ArtemisManager.Portable.Interfaces;

namespace QuaroFen.ArtemisManager.Portable.Services
{
    /// <summary>
    /// The busy-indicator record registered for IBusyStackService.
    /// </summary>
    public class BusyStackService : IBusyStackService
    {
    }
}
