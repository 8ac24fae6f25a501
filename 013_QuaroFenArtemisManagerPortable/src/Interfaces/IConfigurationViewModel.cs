/*
 * Configuration page view model that exposes its reader configuration and a dirty flag, with
 * change notification.
 */
using System.ComponentModel;
using QuaroFen.ArtemisManager.Configuration;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IConfigurationViewModel : INotifyPropertyChanged
    {
        bool IsDirty { get; set; }

        IReaderConfiguration ReaderConfiguration { get; set; }
    }
}
