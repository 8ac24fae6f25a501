using Newtonsoft.Json;

namespace QuaroFen.ArtemisManager.Portable.Models.AWS
{
    #region Success Messages
    /// <summary>
    /// When a user is successfully updated either a default password or user email can be returned as part of the success response.
    ///
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class UserSuccessMessage
    {
        #region Variables
        /// <summary>
        /// Under MemberSerialization.OptIn only the [JsonProperty] members are read or written, so
        /// these backing fields are never bound from the JSON directly.
        /// </summary>
        private int _StatusCode;
        /// <summary>
        /// Null when the reply has no "message" member, as no default is assigned.
        /// </summary>
        private string? _Message;
        #endregion Variables

        /// <summary>
        /// Gets or sets result of the request to oAM to update/delete a user.
        /// </summary>
        [JsonProperty]
        public int statusCode
        {
            // The property name itself is the JSON key "statusCode", so renaming it changes the
            // wire format unless a name is given to [JsonProperty].
            get
            {
                return _StatusCode;
            }

            set
            {
                _StatusCode = value;
            }
        }

        /// <summary>
        /// If success is representative of a successful user deletion, the message property will be the value of true (lower case T). 
        /// If success is representative of a successful user update/creation the message property will be the user’s email address the default password is sent to.
        /// </summary>
        [JsonProperty]
        public string? message
        {
            get
            {
                return _Message;
            }

            set
            {
                _Message = value;
            }
        }
    }
    #endregion Success messages

    #region Failure Messages
    /// <summary>
    /// If a user creation/update/deletion fails the error message will be returned with a valid error code
    /// and message indicating the error.
    ///
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class UserFailureMessage
    {
        #region Variables
        private int _ErrorCode;
        /// <summary>
        /// Non-nullable in declaration but nothing sets it before deserialisation, so it stays null
        /// when the reply lacks "message".
        /// </summary>
        private string _Message;
        #endregion Variables

        /// <summary>
        /// Gets or sets HTTP Error code. 
        /// </summary>
        [JsonProperty]
        public int errorCode
        {
            // Left at 0 when the reply has no "errorCode" member, so 0 can mean an absent code
            // rather than a real one.
            get
            {
                return _ErrorCode;
            }

            set
            {
                _ErrorCode = value;
            }
        }

        /// <summary>
        /// Gets or sets Detail of the error that occurred.
        /// </summary>
        [JsonProperty]
        public string message
        {
            get
            {
                return _Message;
            }

            set
            {
                _Message = value;
            }
        }
    }
    #endregion Failure Messages
}
