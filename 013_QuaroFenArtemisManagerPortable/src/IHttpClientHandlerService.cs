namespace QuaroFen.ArtemisManager.Portable
{
    /// <summary>
    /// Supplies the HttpClient used for outbound calls and a switch that turns off certificate
    /// checking.
    /// </summary>
    public interface IHttpClientHandlerService
    {
        /// <summary>
        /// Gets the HttpClient with SSL handling
        /// </summary>
        System.Net.Http.HttpClient GetTLSHandler();

        /// <summary>
        /// Disables the SSL.
        /// </summary>
        void DisableSSL();
    }
}
