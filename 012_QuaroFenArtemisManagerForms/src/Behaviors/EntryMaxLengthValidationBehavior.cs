using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Behaviors
{
    /// <summary>
    /// Rejects an edit that would make the text longer than MaxLength.
    /// </summary>
    public class EntryMaxLengthValidationBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create("MaxLength", typeof(int), typeof(EntryMaxLengthValidationBehavior), 0);

        public int MaxLength
        {
            get { return (int)base.GetValue(MaxLengthProperty); }
            set { base.SetValue(MaxLengthProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += bindable_TextChanged;
        }

        void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            // MaxLength defaults to 0, so with no value set any non-empty text is over the limit.
            if (e.NewTextValue != null && e.NewTextValue.Length > MaxLength)
            {
                var entry = ((Entry)sender);
                // Restores the previous text rather than trimming the new one; trimming to
                // MaxLength is used only when there is no previous text within the limit.
                entry.Text = e.OldTextValue != null && e.OldTextValue.Length <= MaxLength ? e.OldTextValue : e.NewTextValue.Substring(0, MaxLength);
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
