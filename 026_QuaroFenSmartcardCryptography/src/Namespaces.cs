// Namespaces of the cryptography library that callers import without using a type from them.

namespace QuaroFen.Smartcard.Cryptography.Core
{
    internal static class NamespaceDoc
    {
    }
}
