/*
 * Status codes for outcomes of microservice calls, from cache, authentication and registration
 * failures to profile updates, SSL errors and DCID retrieval errors. Values are implicit, counting
 * from zero in declaration order.
 */
namespace QuaroFen.ArtemisManager.Portable.Exceptions
{
    public enum MicroServiceStatus
    {
        FAILED_TO_SET_CACHE,
        FAILED_TO_GET_CACHE,
        ENDPOINT_INTERNAL_ERROR,
        AUTHENTICATION_FAILED,
        FAILED_TO_REGISTER_USER,
        USER_ALREADY_EXISTS,
        USER_ALREADY_EXISTS_AS_SISPORTAL_USER,
        USER_ALREADY_EXISTS_AS_READER_TECHNICIAN,
        UNKNOWN_ERROR,
        USER_NOT_REGISTERED,


        FIRST_TIME_APP_USER,
        NOT_FIRST_TIME_APP_USER,
        UPDATE_PROFILE_SUCCESS,
        UPDATE_PROFILE_ERROR,
        SDI_INVALID_RESPONSE_ERROR,
        ENDPOINT_INTERNAL_ERROR_KEY_PUSH,
        SSL_ERROR,
        ACCOUNT_IS_NOT_ACTIVATED,
        RETRIEVE_DCID_INTERNAL_SERVER_ERROR
    }
}
