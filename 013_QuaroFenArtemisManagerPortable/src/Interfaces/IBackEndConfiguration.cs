/*
 * Supplies the backend URL, application id and API key settings.
 */
namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IBackEndConfiguration
    {
        string BACKEND_URL { get; }
        string APPLICATION_ID { get; }
        string API_KEY { get; }
    }
}
