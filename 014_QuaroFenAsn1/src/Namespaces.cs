// Namespaces of the ASN.1 library that callers import without using a type from them.

namespace QuaroFen.Asn1.SharedTypes
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.Asn1.Leaf.Model
{
    internal static class NamespaceDoc
    {
    }
}
