// Stand-in for the Crashes module of the Microsoft.Azure.Mobile SDK: named when the services
// are started; it reports nothing.
namespace Microsoft.Azure.Mobile.Crashes
{
    public static class Crashes
    {
    }
}
