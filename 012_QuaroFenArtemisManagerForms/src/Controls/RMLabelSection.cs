using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    /// <summary>
    /// The title of a card's section.
    /// </summary>
    public class RMLabelSection : Label
    {
        public RMLabelSection()
        {
            FontAttributes = FontAttributes.Bold;
            FontSize = 15;
            Margin = new Thickness(16, 12, 16, 8);
        }
    }
}
