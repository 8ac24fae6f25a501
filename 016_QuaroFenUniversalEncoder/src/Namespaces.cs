// Namespaces of the universal encoder that callers import without using a type from them.

namespace QuaroFen.UniversalEncoder.Interfaces
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.UniversalEncoder.Helpers
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.UniversalEncoder.Objects
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.UniversalEncoder.Objects.DataFile
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.UniversalEncoder.Stubs.Programmers
{
    internal static class NamespaceDoc
    {
    }
}
