// Namespaces of the Artemis reader library that callers import without using a type from them.

namespace QuaroFen.Smartcard.Reader.Artemis.Exceptions
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.Smartcard.Reader.Artemis.Picopass
{
    internal static class NamespaceDoc
    {
    }
}
