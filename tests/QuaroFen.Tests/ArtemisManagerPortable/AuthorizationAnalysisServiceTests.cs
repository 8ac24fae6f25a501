/*
 * Checks how AuthorizationAnalysisService classifies a reader's mobile access, Seos admin and SNMP
 * configurations and decides the firmware upgrade authorization from them. Configuration assembles
 * a SeosConfiguration from length-prefixed hex, one set per ADF OID, plus the keys whose labels
 * the service reads: MOB0001 and ICE0001 enable their features, another label enables nothing, and
 * a key at the low-security admin ADF outweighs a MOB0001 key. The upgrade decision then combines
 * the SNMP type, the admin type and whether the release is R7.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.SeosAdmin.Abstractions;
using QuaroFen.ArtemisManager;
using QuaroFen.ArtemisManager.Configuration;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Models;
using QuaroFen.ArtemisManager.Services;
using Xunit;

namespace QuaroFen.Tests.ArtemisManagerPortable
{
    public class AuthorizationAnalysisServiceTests
    {
        private const string PacsOid = "030107020205";
        private const string AdminOid = "030107020E00";
        private const string LowSecurityAdminAdf = "2B0601040181E4380101020118010181230B";

        // Every configuration set is named by the Seos admin keys given, so the analysis needs
        // neither the cache nor the SNMP engine.
        private readonly AuthorizationAnalysisService _service = new AuthorizationAnalysisService(null, null);

        /// <summary>
        /// Prefixes hex with its byte count as two hex digits, e.g. LV("2B06") is "022B06"; this
        /// one-byte length holds for up to 255 bytes.
        /// </summary>
        private static string LV(string hex) => (hex.Length / 2).ToString("X2") + hex;

        /// <summary>A Seos configuration with one set per ADF OID, and the keys naming each set.</summary>
        private static SeosConfiguration Configuration(string oid, out List<SeosAdminKeyInfo> keys, params (string adf, string label)[] sets)
        {
            var hex = new StringBuilder();
            keys = new List<SeosAdminKeyInfo>();
            foreach (var set in sets)
            {
                // Each set is its ADF OID followed by six one-byte fields, 01 to 06.
                hex.Append(LV(set.adf)).Append(LV("01")).Append(LV("02")).Append(LV("03")).Append(LV("04")).Append(LV("05")).Append(LV("06"));
                keys.Add(new SeosAdminKeyInfo { Oid = set.adf, Label = set.label });
            }
            return new SeosConfiguration(oid, Util.HexStringToByteArray(hex.ToString()));
        }

        /// <summary>
        /// MOB0001 and ICE0001 each enable their part; an unknown label or no key leaves mobile
        /// access disabled.
        /// </summary>
        [Theory]
        [InlineData(new[] { "MOB0001", "ICE0001" }, MobAccessConfigurationType.MOB_ELITE_ENABLED)]
        [InlineData(new[] { "MOB0001" }, MobAccessConfigurationType.MOB_ENABLED_ELITE_DISABLED)]
        [InlineData(new[] { "ICE0001" }, MobAccessConfigurationType.MOB_DISABLED_ELITE_ENABLED)]
        [InlineData(new[] { "XYZ0001" }, MobAccessConfigurationType.MOB_DISABLED)]
        [InlineData(new string[0], MobAccessConfigurationType.MOB_DISABLED)]
        public async Task MobileAccessFollowsTheKeyReferencesOfTheReader(string[] labels, MobAccessConfigurationType expected)
        {
            // Each label gets its own ADF by its index digit, e.g. index 1 gives an OID ending in
            // 810101, so sets stay distinct for up to ten labels.
            var configuration = Configuration(PacsOid, out var keys,
                labels.Select((label, i) => ("2B0601040181E43801010201180101810" + i + "01", label)).ToArray());

            Assert.Equal(expected, await _service.DetermineMobAccessConfigurationAsync(configuration, keys));
        }

        [Fact]
        public async Task AReaderWithoutSeosConfigurationIsNotAuthorizedForMobileAccess()
        {
            // A missing configuration and key list give NOT_AUTHORIZED without throwing.
            Assert.Equal(MobAccessConfigurationType.NOT_AUTHORIZED, await _service.DetermineMobAccessConfigurationAsync(null, null));
        }

        [Fact]
        public async Task ALowSecurityAdminKeyOutweighsTheKeyReferences()
        {
            // Though one set carries a MOB0001 key, the low-security admin key alone decides the
            // result.
            var configuration = Configuration(AdminOid, out var keys,
                ("2B0601040181E4380101020118010181000101", "MOB0001"), (LowSecurityAdminAdf, "ADMIN01"));

            Assert.Equal(SeosAdminConfigurationType.ARTEMIS_MANAGER_ENABLED_IN_LOW_SECURITY,
                await _service.DetermineSeosAdminConfigurationAsync(configuration, keys));
        }

        /// <summary>
        /// Under the admin OID the same labels select the Seos admin type; with no key it is
        /// ARTEMIS_MANAGER_DISABLED.
        /// </summary>
        [Theory]
        [InlineData(new[] { "MOB0001", "ICE0001" }, SeosAdminConfigurationType.ARTEMIS_MANAGER_MOB_ELITE_ENABLED)]
        [InlineData(new[] { "MOB0001" }, SeosAdminConfigurationType.ARTEMIS_MANAGER_ENABLED_MOB_DISABLED_ELITE)]
        [InlineData(new[] { "ICE0001" }, SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED_MOB_ENABLED_ELITE)]
        [InlineData(new string[0], SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED)]
        public async Task SeosAdminFollowsTheKeyReferencesOfTheReader(string[] labels, SeosAdminConfigurationType expected)
        {
            var configuration = Configuration(AdminOid, out var keys,
                labels.Select((label, i) => ("2B0601040181E43801010201180101810" + i + "01", label)).ToArray());

            Assert.Equal(expected, await _service.DetermineSeosAdminConfigurationAsync(configuration, keys));
        }

        [Fact]
        public void SnmpV3IsExpectedOnlyWithAnIceReference()
        {
            // No customer reference means SNMP v1/v2 only; the ASCII reference ICE0001 adds v3.
            Assert.Equal(SNMPConfigurationType.V1_V2_ONLY, _service.DetermineSNMPConfiguration(null));
            Assert.Equal(SNMPConfigurationType.V3_WITH_V1_V2,
                _service.DetermineSNMPConfiguration(new CustomerReference(Encoding.ASCII.GetBytes("ICE0001"))));
        }

        /// <summary>
        /// V1_V2_ONLY with admin disabled or in low security, and V3 outside an R7 release, are
        /// fully authorized; V3 in an R7 release or an enabled mobile and Elite admin keeps SNMP
        /// protected; an SNMP value outside the enum means breached integrity.
        /// </summary>
        [Theory]
        [InlineData(SNMPConfigurationType.V1_V2_ONLY, SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED, false, UpgradeAuthorization.RESERT_SNMP_SETTINGS_FULLY_AUTHORIZED)]
        [InlineData(SNMPConfigurationType.V1_V2_ONLY, SeosAdminConfigurationType.ARTEMIS_MANAGER_ENABLED_IN_LOW_SECURITY, false, UpgradeAuthorization.RESERT_SNMP_SETTINGS_FULLY_AUTHORIZED)]
        [InlineData(SNMPConfigurationType.V3_WITH_V1_V2, SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED, false, UpgradeAuthorization.RESERT_SNMP_SETTINGS_FULLY_AUTHORIZED)]
        [InlineData(SNMPConfigurationType.V3_WITH_V1_V2, SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED, true, UpgradeAuthorization.SNMP_SETTINGS_REMAIN_PROTECTED_NOT_AUTHORIZED)]
        [InlineData(SNMPConfigurationType.V1_V2_ONLY, SeosAdminConfigurationType.ARTEMIS_MANAGER_MOB_ELITE_ENABLED, false, UpgradeAuthorization.SNMP_SETTINGS_REMAIN_PROTECTED_NOT_AUTHORIZED)]
        [InlineData((SNMPConfigurationType)99, SeosAdminConfigurationType.ARTEMIS_MANAGER_DISABLED, false, UpgradeAuthorization.SNMP_SETTINGS_INTEGRITY_BREACHED)]
        public void UpgradeAuthorizationDecision(SNMPConfigurationType snmp, SeosAdminConfigurationType admin, bool r7Release, UpgradeAuthorization expected)
        {
            // Only IsR7 is set; the two V3 cases with admin disabled differ in it alone and get
            // opposite results.
            var release = new FirmwareReleaseInfo { IsR7 = r7Release };

            Assert.Equal(expected, _service.DetermineUpgradeAuthorizationMode(release, snmp, admin));
        }
    }
}
