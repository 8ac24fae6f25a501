// Namespaces of the Plugin.SeosAdmin mobile-keys SDK that callers import without using a type
// from them.

namespace Plugin.SeosAdmin.Abstractions.NET
{
    internal static class NamespaceDoc
    {
    }
}

namespace Plugin.SeosAdmin.Abstractions.Responses
{
    internal static class NamespaceDoc
    {
    }
}
