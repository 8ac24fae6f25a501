/*
 * Describes a page's container area, a flag to ignore that area, its child elements, and appearing
 * and disappearing signals.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace BottomBar.Droid
{
    public interface IPageController
    {
        Rectangle ContainerArea { set; get; }

        bool IgnoresContainerArea { set; get; }

        ObservableCollection<Element> InternalChildren { get; }

        void SendAppearing();

        void SendDisappearing();
    }
}
