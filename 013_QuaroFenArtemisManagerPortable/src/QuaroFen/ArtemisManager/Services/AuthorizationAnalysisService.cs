/*
 * Reduces Seos configurations and SNMP and firmware facts to authorization enums. Both async
 * methods first refresh the given configuration through UpdateSeosReaderConfigurationAsync, using
 * the injected cache and SNMP engine, then inspect its SeosConfigSet and SoftKeyReferences. A null
 * configuration or an empty set short-circuits the checks. DetermineSNMPConfiguration and
 * DetermineSeosAdminConfigurationAsync yield values of the types that
 * DetermineUpgradeAuthorizationMode combines with firmware release info. Besides the two injected
 * dependencies, no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Interfaces;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using Plugin.SeosAdmin.Abstractions;

namespace QuaroFen.ArtemisManager.Services
{
    public class AuthorizationAnalysisService : IAuthorizationAnalysisService
    {
        readonly ICache _cacheService;
        readonly ISNMPEngineService _snmpEngineService;

        public AuthorizationAnalysisService(ICache cacheService, ISNMPEngineService snmpEngineService)
        {
            _snmpEngineService = snmpEngineService;
            _cacheService = cacheService;
        }

        public async Task<MobAccessConfigurationType> DetermineMobAccessConfigurationAsync(SeosConfiguration pacsConfiguration, List<SeosAdminKeyInfo> aamkKeys)
        {
            if (pacsConfiguration == null)
            {
                return MobAccessConfigurationType.NOT_AUTHORIZED;
            }
            // The refresh is awaited before SeosConfigSet and SoftKeyReferences are read, so the
            // checks below see the state this call leaves on the same object.
            await pacsConfiguration.UpdateSeosReaderConfigurationAsync(aamkKeys, _cacheService, _snmpEngineService);
            if (pacsConfiguration.SeosConfigSet.Count == 0)
            {
                return MobAccessConfigurationType.MOB_DISABLED;
            }
            var eliteToken = false;
            var mobToken = false;
            // Every soft key reference is scanned, and a single reference may set both flags. For
            // example, one reference that is MOB and another that is Elite yield
            // MOB_ELITE_ENABLED; no references at all yield MOB_DISABLED.
            foreach (var crf in pacsConfiguration.SoftKeyReferences)
            {
                if (crf.IsElite())
                {
                    eliteToken = true;
                }

                if (crf.IsMOB())
                {
                    mobToken = true;
                }
            }

            if (mobToken && eliteToken)
            {
                return MobAccessConfigurationType.MOB_ELITE_ENABLED;
            }

            if (mobToken)
            {
                return MobAccessConfigurationType.MOB_ENABLED_ELITE_DISABLED;
            }

            if (eliteToken)
            {
                return MobAccessConfigurationType.MOB_DISABLED_ELITE_ENABLED;
            }

            return MobAccessConfigurationType.MOB_DISABLED;
        }

        public async Task<SeosAdminConfigurationType> DetermineSeosAdminConfigurationAsync(SeosConfiguration adminConfiguration, List<SeosAdminKeyInfo> aamkKeys)
        {
            if (adminConfiguration == null)
            {
                return SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED;
            }

            // The refresh must come before the emptiness test, which reads the set it leaves
            // behind.
            await adminConfiguration.UpdateSeosReaderConfigurationAsync(aamkKeys, _cacheService, _snmpEngineService);

            if (adminConfiguration.SeosConfigSet.Count == 0)
            {
                return SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED;
            }
            var lowSecurityToken = false;
            var eliteToken = false;
            var mobToken = false;

            // The set is matched against two fixed OID strings with exact, case-sensitive
            // equality. The first match stops the loop.
            foreach (var aid in adminConfiguration.SeosConfigSet)
            {
                var oid = aid.AdfOID;
                if (oid == "2B0601040181E4380101020118010181230B" || oid == "2B0601040181E43801010201180101814E")
                {
                    lowSecurityToken = true;
                    break;
                }
            }
            // Low security takes priority: when it matches, the soft key references are never
            // examined.
            if (lowSecurityToken)
            {
                return SeosAdminConfigurationType.ARTEMIS_MANAGER_ENABLED_IN_LOW_SECURITY;
            }

            // Flags combine as in the mob method. With only MOB references the result is
            // ARTEMIS_MANAGER_ENABLED_MOB_DISABLED_ELITE, and with no MOB or Elite references it
            // is ARTEMIS_MANAGER_DISABLED.
            foreach (var crf in adminConfiguration.SoftKeyReferences)
            {
                if (crf.IsElite())
                {
                    eliteToken = true;
                }

                if (crf.IsMOB())
                {
                    mobToken = true;
                }
            }

            if (mobToken && eliteToken)
            {
                return SeosAdminConfigurationType.ARTEMIS_MANAGER_MOB_ELITE_ENABLED;
            }

            if (mobToken)
            {
                return SeosAdminConfigurationType.ARTEMIS_MANAGER_ENABLED_MOB_DISABLED_ELITE;
            }

            if (eliteToken)
            {
                return SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED_MOB_ENABLED_ELITE;
            }

            return SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED;
        }

        /// <summary>
        /// Only null versus non-null matters; nothing inside the reference is read.
        /// </summary>
        public SNMPConfigurationType DetermineSNMPConfiguration(CustomerReference iceReference)
        {
            if (iceReference == null)
            {
                return SNMPConfigurationType.V1_V2_ONLY;
            }

            return SNMPConfigurationType.V3_WITH_V1_V2;
        }

        public UpgradeAuthorization DetermineUpgradeAuthorizationMode(FirmwareReleaseInfo releaseInfo, SNMPConfigurationType snmpConfiguration, SeosAdminConfigurationType adminConfiguration)
        {
            // Both values that DetermineSNMPConfiguration returns pass this guard, so only an
            // SNMPConfigurationType produced elsewhere, such as a cast integer, reaches the
            // integrity result.
            if (snmpConfiguration != SNMPConfigurationType.V1_V2_ONLY && snmpConfiguration != SNMPConfigurationType.V3_WITH_V1_V2)
            {
                return UpgradeAuthorization.SNMP_SETTINGS_INTEGRITY_BREACHED;
            }

            // V1_V2_ONLY is fully authorized only with ARTEMIS_MANAGER_DISABLED or
            // ARTEMIS_MANAGER_ENABLED_IN_LOW_SECURITY. For example, V1_V2_ONLY with
            // ARTEMIS_MANAGER_MOB_ELITE_ENABLED falls through to the final protected result.
            if (snmpConfiguration == SNMPConfigurationType.V1_V2_ONLY && adminConfiguration == SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED)
            {
                return UpgradeAuthorization.RESERT_SNMP_SETTINGS_FULLY_AUTHORIZED;
            }

            if (snmpConfiguration == SNMPConfigurationType.V1_V2_ONLY && adminConfiguration == SeosAdminConfigurationType.ARTEMIS_MANAGER_ENABLED_IN_LOW_SECURITY)
            {
                return UpgradeAuthorization.RESERT_SNMP_SETTINGS_FULLY_AUTHORIZED;
            }

            if (snmpConfiguration == SNMPConfigurationType.V3_WITH_V1_V2 && adminConfiguration == SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED)
            {
                // A null releaseInfo counts as not R7. So V3_WITH_V1_V2 with
                // ARTEMIS_MANAGER_DISABLED and no release info returns fully authorized, while the
                // same inputs with IsR7 true stay protected.
                if (releaseInfo != null && releaseInfo.IsR7)
                {
                    return UpgradeAuthorization.SNMP_SETTINGS_REMAIN_PROTECTED_NOT_AUTHORIZED;
                }
                return UpgradeAuthorization.RESERT_SNMP_SETTINGS_FULLY_AUTHORIZED;
            }

            // Any combination not matched above, including V3_WITH_V1_V2 with any admin mode other
            // than ARTEMIS_MANAGER_DISABLED, keeps SNMP settings protected.
            return UpgradeAuthorization.SNMP_SETTINGS_REMAIN_PROTECTED_NOT_AUTHORIZED;
        }

    }
}
