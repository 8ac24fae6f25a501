// Namespaces that the pages import without using a type from them.

namespace QuaroFen.ArtemisManager.Shared.Interfaces
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Mvvm.Services
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.Helper
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.Services.Connection
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Forms.Resources
{
    internal static class NamespaceDoc
    {
    }
}

namespace XamarinGenericDataTemplate.Views
{
    internal static class NamespaceDoc
    {
    }
}
