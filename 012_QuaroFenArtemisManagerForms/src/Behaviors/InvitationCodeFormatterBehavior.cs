/*
 * Formats an Entry's text as an uppercase invitation code of up to sixteen ASCII letters and
 * digits, shown in groups of four joined by dashes. The format is applied again on each text
 * change. Null text counts as empty, so the field is set to an empty string.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace QuaroFen.ArtemisManager.Forms.Behaviors
{
    public class InvitationCodeFormatterBehavior : Behavior<Entry>
    {
        Regex inValidCharsRegex;

        public InvitationCodeFormatterBehavior()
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
            entry.Text = formatInvitationCode(entry.Text).ToUpper();
        }

        string formatInvitationCode(string input)
        {
            // Dashes from an earlier pass are removed along with all other characters, so
            // formatting text that is already formatted gives the same string back.
            var text = inValidCharsRegex.Replace(input ?? "", "");
            // A dash follows only a full group of four. For example, "abcd1234ef" gives
            // "abcd-1234-ef", and exactly four characters get no trailing dash.
            if (text.Length <= 4)
            {
                return text;
            }
            else if (text.Length <= 8)
            {
                return text.Substring(0, 4) + "-" + text.Substring(4);
            }
            else if (text.Length <= 12)
            {
                return text.Substring(0, 4) + "-" + text.Substring(4, 4) + "-" + text.Substring(8);
            }
            else if (text.Length <= 16)
            {
                return text.Substring(0, 4) + "-" + text.Substring(4, 4) + "-" + text.Substring(8, 4) + "-" + text.Substring(12);
            }
            else
            {
                // Any characters past sixteen are dropped.
                return text.Substring(0, 4) + "-" + text.Substring(4, 4) + "-" + text.Substring(8, 4) + "-" + text.Substring(12, 4);
            }
        }
    }
}
