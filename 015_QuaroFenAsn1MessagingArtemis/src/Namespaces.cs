// Namespaces of the messaging library that callers import without using a type from them.

namespace QuaroFen.Asn1.Messaging.Artemis.DynamicBuilder
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.Asn1.Messaging.Artemis.GeneratedFiles
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.Asn1.Messaging.Artemis.Extensions
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.Asn1.Messaging.Codec
{
    internal static class NamespaceDoc
    {
    }
}
