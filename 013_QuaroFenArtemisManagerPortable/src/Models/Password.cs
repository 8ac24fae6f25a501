using System;
using QuaroFen.ArtemisManager.Portable.Helpers;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// A password. A new password (one being set) has to follow the rules of PasswordValidator;
    /// an existing one, given to sign in, is taken as it is.
    /// </summary>
    public class Password : IEquatable<Password>
    {
        public string Value { get; }

        /// <param name="value">The password text.</param>
        /// <param name="isNew">True for a password being set: a value that breaks the rules is refused.</param>
        /// <exception cref="ArgumentException">A new password that breaks the rules.</exception>
        public Password(string value, bool isNew)
        {
            if (isNew && value != null && !IsValid(value))
            {
                throw new ArgumentException("The password does not follow the password rules.", nameof(value));
            }
            Value = value;
        }

        public static bool IsValid(string password)
        {
            return PasswordValidator.IsValidPassword(password);
        }

        public bool Equals(Password other)
        {
            return !ReferenceEquals(other, null) && string.Equals(Value, other.Value, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Password);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public static bool operator ==(Password left, Password right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(Password left, Password right)
        {
            return !(left == right);
        }
    }
}
