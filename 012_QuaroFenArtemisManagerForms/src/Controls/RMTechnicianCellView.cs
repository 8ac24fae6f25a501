using QuaroFen.ArtemisManager.Portable.Models;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    /// <summary>
    /// The view of a technician row: name and e-mail address, and whether the technician is
    /// chosen (TechnicianItem.Selected).
    /// </summary>
    public class RMTechnicianCellView : ContentView
    {
        public RMTechnicianCellView()
        {
            var name = new Label { FontAttributes = FontAttributes.Bold };
            name.SetBinding(Label.TextProperty, nameof(TechnicianItem.Title));
            var email = new Label();
            email.SetBinding(Label.TextProperty, nameof(TechnicianItem.Email));
            var chosen = new Switch { HorizontalOptions = LayoutOptions.EndAndExpand, InputTransparent = true };
            chosen.SetBinding(Switch.IsToggledProperty, nameof(TechnicianItem.Selected));
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15, 5),
                Children = { new StackLayout { Spacing = 0, Children = { name, email } }, chosen }
            };
        }
    }
}
