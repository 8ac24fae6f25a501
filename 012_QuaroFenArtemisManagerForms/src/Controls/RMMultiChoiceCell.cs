using Acr.UserDialogs;
using QuaroFen.ArtemisManager.Mvvm;
using QuaroFen.ArtemisManager.Portable.Models;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Controls
{
    /// <summary>
    /// A row for a MultiChoiceItem: its title with the selected choice; tapping the row offers
    /// the choices in an action sheet while the item is enabled.
    /// </summary>
    public class RMMultiChoiceCell : TextCell
    {
        public RMMultiChoiceCell()
        {
            this.SetBinding(TextProperty, nameof(MultiChoiceItem.Title));
            this.SetBinding(DetailProperty, nameof(MultiChoiceItem.SelectedItem));
            this.SetBinding(IsEnabledProperty, nameof(MultiChoiceItem.Enabled));
        }

        protected override void OnTapped()
        {
            base.OnTapped();
            if (!(BindingContext is MultiChoiceItem item) || !item.Enabled)
            {
                return;
            }

            var config = new ActionSheetConfig { Title = item.Title };
            foreach (var choice in item.Items)
            {
                config.Add(choice, () => item.SelectedItem = choice);
            }
            config.SetCancel("Cancel");
            IoC.Get<IUserDialogs>().ActionSheet(config);
        }
    }
}
