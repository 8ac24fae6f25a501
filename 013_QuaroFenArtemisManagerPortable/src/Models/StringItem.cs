/*
 * Holds a fixed title with an editable string value, without change notifications.
 */
namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class StringItem
    {
        public string Title { get; private set; }

        public string Value { get; set; }

        public StringItem(string title, string value)
        {
            Title = title;
            Value = value;
        }
    }
}
