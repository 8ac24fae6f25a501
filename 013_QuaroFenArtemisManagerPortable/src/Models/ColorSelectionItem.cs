/*
 * Adds an LED color to a boolean list item that is always constructed as enabled.
 */
namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class ColorSelectionItem : BooleanItem
    {
        public LedColor Color { get; private set; }

        public ColorSelectionItem(LedColor color, string title, bool selected = false) : base(title, true, selected)
        {
            Color = color;
        }
    }
}
