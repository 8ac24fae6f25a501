/*
 * Classifies a reader's configuration and decides how a firmware upgrade may be authorized. The
 * two Seos checks are async and take a configuration plus the list of admin key infos; the SNMP
 * check takes a customer reference synchronously. DetermineUpgradeAuthorizationMode takes the SNMP
 * and admin results as inputs, so those two are determined first.
 */
using System.Collections.Generic;

using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Interfaces
{
    public interface IAuthorizationAnalysisService
    {
        Task<MobAccessConfigurationType> DetermineMobAccessConfigurationAsync(SeosConfiguration pacsConfiguration, List<SeosAdminKeyInfo> aamkKeys);

        Task<SeosAdminConfigurationType> DetermineSeosAdminConfigurationAsync(SeosConfiguration adminConfiguration, List<SeosAdminKeyInfo> aamkKeys);

        SNMPConfigurationType DetermineSNMPConfiguration(CustomerReference iceNumber);

        UpgradeAuthorization DetermineUpgradeAuthorizationMode(FirmwareReleaseInfo releaseInfo, SNMPConfigurationType snmpConfiguration, SeosAdminConfigurationType adminConfiguration);
    }
}
