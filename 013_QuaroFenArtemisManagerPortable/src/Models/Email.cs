using System;
using System.Text.RegularExpressions;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// An e-mail address as the user typed it. Two addresses are equal when their text is,
    /// ignoring case.
    /// </summary>
    public class Email : IEquatable<Email>
    {
        // One '@' with a local part before it and a dotted domain after it, no spaces.
        private static readonly Regex ValidEmailRegex = new Regex(@"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)+$");

        public string Value { get; }

        public Email(string value)
        {
            Value = value;
        }

        public static bool IsValid(string email)
        {
            return !string.IsNullOrEmpty(email) && ValidEmailRegex.IsMatch(email);
        }

        public bool Equals(Email other)
        {
            return !ReferenceEquals(other, null) && string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Email);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : Value.ToLowerInvariant().GetHashCode();
        }

        public static bool operator ==(Email left, Email right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(Email left, Email right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
