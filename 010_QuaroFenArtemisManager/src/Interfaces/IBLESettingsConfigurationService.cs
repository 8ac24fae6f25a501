/*
 * Async contract to authenticate and to read or replace BLE settings; GetProperties returns two
 * strings as a pair.
 */
using System;
using System.Threading.Tasks;


namespace QuaroFen.ArtemisManager.Interfaces
{
    public interface IBLESettingsConfigurationService
    {
        Task<Boolean> Authenticate();

        Task<Boolean> SetProperties(string oldProperties, string newProperties);

        Task<Tuple<string, string>> GetProperties();
    }
}
