/*
 * Account operations: login, password reset and change, registration, user validation, and profile
 * refresh and update. LoginAsync and RefreshUserInfo return no value; the others return a bool.
 */
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface IUserManagementService
    {
        Task LoginAsync(Email email, Password password);

        Task<bool> ResetPasswordAsync(Email email);

        Task<bool> ChangePasswordAsync(Email email, Password password, Password newPassword);

        Task<bool> RegisterAsync(UserRegistrationInfo registrationInfo);

        Task<bool> UserValidateAsync(Email email);

        Task RefreshUserInfo();

        Task<bool> UpdateProfileAsync(UpdateUserInfo updateUserInfo);
    }
}
