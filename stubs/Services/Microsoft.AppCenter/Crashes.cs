// Stand-in for the Crashes service of the Microsoft.AppCenter SDK: the type AppCenter.Start is
// given to start it.
namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
    }
}
