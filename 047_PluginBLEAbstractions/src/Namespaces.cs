// Namespaces of the BLE plugin that callers import without using a type from them.

namespace Plugin.BLE.Abstractions.Exceptions
{
    internal static class NamespaceDoc
    {
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    internal static class NamespaceDoc
    {
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    internal static class NamespaceDoc
    {
    }
}
