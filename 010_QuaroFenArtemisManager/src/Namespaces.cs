// Namespaces of the reader-manager core that callers import without using a type from them.

namespace QuaroFen.ArtemisManager.Resources
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Resources.Configuration
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Resources.Configuration.EnumDefinitions
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Helper
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Services.Extensions
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.ExceptionHandling
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Core
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.Utilities
{
    internal static class NamespaceDoc
    {
    }
}
