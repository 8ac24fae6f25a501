using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    /// <summary>
    /// The line under a section title.
    /// </summary>
    public class RMHeaderDivider : BoxView
    {
        public RMHeaderDivider()
        {
            HeightRequest = 1;
            Color = Color.FromRgb(204, 204, 204);
        }
    }
}
