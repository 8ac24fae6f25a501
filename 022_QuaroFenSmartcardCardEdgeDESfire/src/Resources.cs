/*
 * Holds constant texts for the DESfire card edge. ERR_ARG constants are argument error texts.
 * ERRMSG constants are exception messages, several ending in a colon and space so the cause can be
 * appended. STR constants are labels for printing settings, most with a {0} slot for
 * string.Format.
 */
namespace QuaroFen.Smartcard.CardEdge.DESfire
{
    /// <summary>
    /// Messages and display texts of the DESfire card edge.
    /// </summary>
    internal static class Resources
    {
        internal const string ERR_ARG_ISOFILEID = "The ISO file ID must be 2 bytes (4 hex characters) long.";
        internal const string ERR_ARG_PERSONALIZEUIDUSAGE = "The personalization data must be 17 or 25 bytes long.";
        internal const string ERR_ARG_RANDIMID = "The random ID configuration data must be 1 byte long.";
        internal const string ERRMSG_APDU_UNSUP_ERR = "This command is only supported through an Artemis reader.";
        /// <summary>
        /// Separate step 1 and step 2 messages let a failure name which half of the two-step
        /// authentication broke.
        /// </summary>
        internal const string ERRMSG_STEP1_AUTHENTICATION = "Authentication step 1 failed: ";
        internal const string ERRMSG_STEP2_AUTHENTICATION = "Authentication step 2 failed: ";
        internal const string ERRMSG_UNEXPECTED_RESPONSE = "Unexpected response: ";
        /// <summary>
        /// Must be passed through string.Format with one argument, the authentication mode, before
        /// use.
        /// </summary>
        internal const string ERRMSG_UNSUPPORTED_OPERATION = "Operation not supported with authentication mode {0}.";
        internal const string ERRMSG_UNSUP_IN_DESFIRE10 = "Option not supported by DESfire 1.0.";
        /// <summary>
        /// The labels pad their names to one width, so the colons line up when the settings are
        /// printed one per line.
        /// </summary>
        internal const string STR_ALLOW_CHANGE_MASTER_KEY = "Allow change master key   : {0}";
        internal const string STR_ALLOW_DIR_LIST_ACCESS = "Allow directory list      : {0}";
        internal const string STR_APP_ID = "Application id            : {0}";
        /// <summary>
        /// This is a .NET numeric format string, not a label: six uppercase hex digits, so an
        /// application id of 0x1234 formats as 001234.
        /// </summary>
        internal const string STR_APPLICATION_ID = "X6";
        internal const string STR_CANCREATE_CANDELETE = "Create/delete needs no authentication";
        internal const string STR_CHANGE_KEY_ACCESS_RIGHTS = "Change key access rights  : {0}";
        internal const string STR_COMM_SETTING = "Communication settings    : {0}";
        internal const string STR_CONFIG_CHANABLE = "Configuration changeable  : {0}";
        internal const string STR_CONFIG_SETTINGS = "Configuration settings";
        internal const string STR_FILE_SIZE = "File size                 : {0}";
        internal const string STR_FILE_TYPE = "File type                 : {0}";
        internal const string STR_FREE_CREATE_DELETE = "Free create/delete        : {0}";
        internal const string STR_FREE_DIRECTORY_LIST = "Free directory list       : {0}";
        internal const string STR_KEY_ALGO = "Key algorithm             : {0} ";
        internal const string STR_KEY_SETTINGS = "Key settings";
        internal const string STR_NO_CANCREATE_CANDELETE = "Create/delete needs master key authentication";
        internal const string STR_NO_KEY_SETTINGS = "Key settings              : unavailable";
        internal const string STR_NUMBER_OF_KEYS = "Number of keys            : {0} ";
    }
}
