namespace QuaroFen.ArtemisManager.Forms.Interfaces
{
    /// <summary>
    /// The addresses and key of one backend environment: the Firebase database, the RFP
    /// microservice with its API key, and the ODM (device management) microservice.
    /// </summary>
    public interface IBackEndConfiguration
    {
        string FB_DB_URL { get; }
        string RFP_API_KEY { get; }
        string RFP_MICROSERVICE_URL { get; }
        string ODM_MICROSERVICE_URL { get; }
    }
}
