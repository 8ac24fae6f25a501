/*
 * Failure kinds carried by ConfigurationServiceException; KeyRollingService maps SAM exchange
 * errors onto them.
 */
namespace QuaroFen.ArtemisManager.Exceptions
{
    public enum ConfigurationServiceStatus
    {
        AUTHENTICATION_FAILED,
        UNKNOWN,
        INVALID_GET_RESPONSE,
        WRITE_ERROR
    }
}
