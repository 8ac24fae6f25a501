// Namespaces of the universal encoder that callers import without using a type from them.

namespace QuaroFen.UniversalEncoder.Interfaces
{
    internal static class NamespaceDoc
    {
    }
}
