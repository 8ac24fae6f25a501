/*
 * Page navigation by string page key: push and pop on the stack, modal pages optionally wrapped in
 * navigation, popups, and pop to root. Parameters default to null and animation to true.
 */
using System.Threading.Tasks;

namespace QuaroFen.ArtemisManager.Mvvm
{
    public interface INavigator
    {
        Task PushModalAsync(string pageKey, object parameter = null, bool animated = true, bool wrappedInNavigation = true);

        Task PopModalAsync(bool animated = true);

        Task PopAsync();

        Task PushAsync(string pageKey);

        Task PushAsync(string pageKey, object parameter);

        Task PushPopupAsync(string pageKey, object parameter = null, bool animated = true);

        Task PopPopupAsync(bool isAnimation = true, bool forceHide = false);

        Task PopToRootAsync(bool animated = true);
    }
}
