// Namespaces of the reader-manager portable part that callers import without using a type from them.

namespace QuaroFen.ArtemisManager.SupplyChain
{
    /// <summary>
    /// Empty and internal, so it adds no public members. It gives the namespace a declared type,
    /// because a using directive that names a namespace with no types fails to compile.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Abstractions
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Factories
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.Messaging
{
    /// <summary>
    /// Same role, for the messaging namespace.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.Messaging.Command
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.ViewModels
{
    internal static class NamespaceDoc
    {
    }
}

namespace QuaroFen.ArtemisManager.Portable.ViewModels.Details
{
    /// <summary>
    /// Same role, for the view model details namespace.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
