using System;
using System.Linq;
using System.Text;

namespace QuaroFen.ArtemisManager.Models
{
    /// <summary>
    /// A customer key reference: seven ASCII characters, "ICE" followed by four characters for an
    /// Elite (ICE) reference, "MOB" followed by four for a mobile-access one. Two references are
    /// equal when their bytes are.
    /// </summary>
    public class CustomerReference : IEquatable<CustomerReference>
    {
        private const int ReferenceLength = 7;
        private const string ElitePrefix = "ICE";
        private const string MobPrefix = "MOB";

        private readonly byte[] _bytes;

        public CustomerReference(byte[] bytes)
        {
            _bytes = (byte[])bytes.Clone();
        }

        /// <summary>The reference as text (its bytes read as ASCII).</summary>
        public string Name => Encoding.ASCII.GetString(_bytes);

        public bool IsElite()
        {
            return Name.StartsWith(ElitePrefix, StringComparison.Ordinal);
        }

        public bool IsMOB()
        {
            return Name.StartsWith(MobPrefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// True for seven printable ASCII bytes that begin with "ICE".
        /// </summary>
        public static bool IsValidICE(byte[] bytes)
        {
            if (bytes == null || bytes.Length != ReferenceLength)
                return false;
            if (bytes.Any(b => b < 0x20 || b > 0x7E))
                return false;
            return Encoding.ASCII.GetString(bytes).StartsWith(ElitePrefix, StringComparison.Ordinal);
        }

        public bool Equals(CustomerReference other)
        {
            return !ReferenceEquals(other, null) && _bytes.SequenceEqual(other._bytes);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CustomerReference);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public static bool operator ==(CustomerReference left, CustomerReference right)
        {
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);
            return left.Equals(right);
        }

        public static bool operator !=(CustomerReference left, CustomerReference right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
