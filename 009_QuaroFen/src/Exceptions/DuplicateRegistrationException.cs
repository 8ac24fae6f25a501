using System;

namespace QuaroFen.Exceptions
{
    /// <summary>
    /// Thrown when something is registered under a name that is already taken.
    /// </summary>
    public class DuplicateRegistrationException : Exception
    {
        public DuplicateRegistrationException(string message)
            : base(message)
        {
        }
    }
}
