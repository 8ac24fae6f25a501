using System.Windows.Input;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Provides an information item for use in overview lists
    /// </summary>
    public class MenuItem : InformationItem
    {
        /// <summary>
        /// Command run on tap, with Parameter as its argument; both may be null.
        /// </summary>
        public ICommand Command { get; private set; }
        public object Parameter { get; private set; }

        // Creates a new information item
        public MenuItem(string title , string pageKey = null, ICommand command = null, object parameter = null, string description = null,
            string imageSource = "ic_chevron_right.png")
            : base(title ,pageKey, description, imageSource)
        {
            Command = command;
            Parameter = parameter;
        }
    }
}
