/*
 * Saves, retrieves and removes the stored login email and password; retrieval returns the two
 * paired as a Tuple.
 */
using System;
using System.Threading.Tasks;

using QuaroFen.ArtemisManager.Portable.Models;

namespace QuaroFen.ArtemisManager.Portable.Interfaces
{
    public interface ICredentialCache
    {
        Task SaveLoginCredentials(Email email, Password password);

        Task<Tuple<Email, Password>> GetLoginCredentials();

        Task RemoveLoginCredentials();

        
    }
}
