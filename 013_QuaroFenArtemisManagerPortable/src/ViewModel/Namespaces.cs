// Namespaces that the view models import without using a type from them.

namespace QuaroFen.ArtemisManager.Messages
{
    /// <summary>
    /// An empty internal static class is enough to make its namespace exist in this assembly, so a
    /// using directive naming that namespace compiles even when no type from it is used; the class
    /// has no members.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Settings
{
    /// <summary>
    /// The same empty class repeats in each namespace below, and the name can repeat because each
    /// copy lives in a different namespace.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Exceptions.Artemis
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.Localize
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.Views
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.Configuration
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.Helpers.Json
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Device
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.ViewModel.Configuration.SDM_Authentication
{
    internal static class NamespaceDoc
    {
    }
}
