using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    /// <summary>
    /// The gap between two sections of a page.
    /// </summary>
    public class RMSectionDivider : BoxView
    {
        public RMSectionDivider()
        {
            HeightRequest = 8;
            Color = Color.Transparent;
        }
    }
}
