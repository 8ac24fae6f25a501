using QuaroFen.ArtemisManager.Portable.Models;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    /// <summary>
    /// A row for a BooleanItem: its title with a switch bound to Selected; tapping the row flips
    /// the switch while the item is enabled.
    /// </summary>
    public class RMBooleanCell : SwitchCell
    {
        public RMBooleanCell()
        {
            this.SetBinding(TextProperty, nameof(BooleanItem.Title));
            this.SetBinding(OnProperty, nameof(BooleanItem.Selected), BindingMode.TwoWay);
            this.SetBinding(IsEnabledProperty, nameof(BooleanItem.Enabled));
        }

        protected override void OnTapped()
        {
            base.OnTapped();
            if (BindingContext is BooleanItem item && item.Enabled)
            {
                item.Selected = !item.Selected;
            }
        }
    }
}
