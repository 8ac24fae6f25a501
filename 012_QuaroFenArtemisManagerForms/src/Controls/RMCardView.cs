using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    /// <summary>
    /// A white card with a slight shadow that groups a section of a page.
    /// </summary>
    public class RMCardView : Frame
    {
        public RMCardView()
        {
            Padding = 0;
            HasShadow = true;
            CornerRadius = 2;
            BackgroundColor = Color.White;
        }
    }
}
