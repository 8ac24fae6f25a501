/*
 * Switches between the login and main pages, and logs out.
 */
namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IApplicationManager
    {
        void ShowLoginPage();

        void ShowMainPage();

        void Logout();
    }
}
