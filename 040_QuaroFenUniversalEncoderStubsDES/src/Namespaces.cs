// Namespaces that the DESFire programmer's parameter classes import without using a type from them.

namespace Elbeto.Smartcard.CardEdge.Utilities.Communication
{
    internal static class NamespaceDoc
    {
    }
}
