using System;

namespace QuaroFen.Exceptions
{
    /// <summary>
    /// Thrown when a card or device answers with something other than the expected response.
    /// </summary>
    public class InvalidResponseException : Exception
    {
        public InvalidResponseException(string message)
            : base(message)
        {
        }
    }
}
