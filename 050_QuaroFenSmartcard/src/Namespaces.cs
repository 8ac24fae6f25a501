// Namespaces of the smart-card base library that callers import without using a type from them.

namespace QuaroFen.Smartcard.Provider
{
    internal static class NamespaceDoc
    {
    }
}
