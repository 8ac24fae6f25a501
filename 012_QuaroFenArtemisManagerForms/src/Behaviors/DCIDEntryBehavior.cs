/*
 * Limits an Entry to at most six uppercase ASCII letters and digits. It rewrites the text on every
 * change, removing all other characters and cutting off anything past the sixth.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Behaviors
{
    public class DCIDEntryBehavior : Behavior<Entry>
    {
        Regex inValidCharsRegex;

        public DCIDEntryBehavior()
        {
            inValidCharsRegex = new Regex("[^a-zA-Z0-9]");
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.TextChanged += onTextChanged;
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= onTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void onTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = (Entry)sender;
            if (entry.Text == null) return;
            // Setting Text raises TextChanged again, but text that is already formatted formats to
            // itself, so the nested pass ends there. For example, "ab-12 cd9z" becomes "ab12cd9z"
            // and then "AB12CD".
            entry.Text = formatInvitationCode(entry.Text).ToUpper();
        }

        string formatInvitationCode(string input)
        {
            var text = inValidCharsRegex.Replace(input, "");
            if (text.Length <= 6)
            {
                return text;
            }
            return text.Substring(0, 6) ?? "";
        }
    }
}
