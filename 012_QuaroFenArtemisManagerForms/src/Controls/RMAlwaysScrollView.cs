using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    /// <summary>
    /// A vertical scroll view that scrolls even when its content fits.
    /// </summary>
    public class RMAlwaysScrollView : ScrollView
    {
        public RMAlwaysScrollView()
        {
            Orientation = ScrollOrientation.Vertical;
        }
    }
}
