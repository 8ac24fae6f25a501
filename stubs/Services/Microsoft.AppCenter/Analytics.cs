// Stand-in for the Analytics service of the Microsoft.AppCenter SDK: the type AppCenter.Start is
// given to start it.
namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}
