using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    /// <summary>
    /// A list inside a scrolling page: it does not scroll itself; its page sets its height to fit
    /// its rows.
    /// </summary>
    public class RMNonScrollableListView : ListView
    {
        public RMNonScrollableListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            VerticalOptions = LayoutOptions.Start;
        }
    }
}
