// Stand-in for Java.Util.UUID of the phone: a 128-bit UUID, written in lower case as Java does.
using System;

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object, IComparable<UUID>
    {
        readonly Guid value;

        public UUID(Guid value)
        {
            this.value = value;
        }

        /// <summary>Parses the 8-4-4-4-12 hex form; throws IllegalArgumentException otherwise.</summary>
        public static UUID FromString(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (name.Split('-').Length != 5 || !Guid.TryParseExact(name, "D", out Guid g))
                throw new Java.Lang.IllegalArgumentException("Invalid UUID string: " + name);
            return new UUID(g);
        }

        public static UUID RandomUUID() => new UUID(Guid.NewGuid());

        public override string ToString() => value.ToString("D").ToLowerInvariant();

        public override bool Equals(object obj) => obj is UUID other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();

        /// <summary>
        /// Ordered by text here; Java compares the halves as signed 64-bit numbers, so UUIDs
        /// beginning 8 to f sort first there.
        /// </summary>
        public int CompareTo(UUID other) => string.CompareOrdinal(ToString(), other.ToString());
    }
}

namespace Java.Lang
{
    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message) { }
    }
}
