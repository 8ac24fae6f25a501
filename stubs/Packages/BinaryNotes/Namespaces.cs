// Stand-in for the BinaryNotes ASN.1 runtime (org.bn): namespaces that the message files import
// without using any of their members (the coder registry, PER, DER and metadata constraint
// namespaces of the library, and the names some callers import beside them).
namespace org.bn.coders.der
{
    internal static class NamespaceInfo
    {
        public const string Note = "DER coding is not provided; BER is.";
    }
}

namespace org.bn.coders.per
{
    internal static class NamespaceInfo
    {
        public const string Note = "PER coding is not provided; BER is.";
    }
}

namespace org.bn.metadata.constraints
{
    internal static class NamespaceInfo
    {
        public const string Note = "Constraints are read from org.bn.attributes.constraints.";
    }
}

namespace org.bn.ctypes
{
    internal static class NamespaceInfo
    {
        public const string Note = "Imported by generated files; holds no members.";
    }
}

namespace org.bn.attributes.constraint
{
    internal static class NamespaceInfo
    {
        public const string Note = "Imported by the message builders; constraints are in org.bn.attributes.constraints.";
    }
}

namespace BinaryNotes
{
    internal static class NamespaceInfo
    {
        public const string Note = "Imported by callers of the org.bn runtime; holds no members.";
    }
}
