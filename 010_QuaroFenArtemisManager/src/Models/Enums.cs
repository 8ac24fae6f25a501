/*
 * Declares six enums in the models namespace, some with every value explicit and some relying on
 * implicit numbering.
 */
namespace QuaroFen.ArtemisManager.Models
{
    public enum AssemblyType
    {
        Library = 0,
        Application = 1,
        System = 2,
        User = 3,
    }

    public enum KeyStoreConfiguration
    {
        AllKeysAllowed = 0,
        MobKeyAllowed = 1,
        NoKeysAllowed = 2,
        Elite = 3,
    }

    public enum PanelColor
    {
        White = 0,
        Black = 1,
        Silver = 2,
        Metalic = 3,
        /// <summary>
        /// Metal has no explicit value, so it takes 4, one more than Metalic.
        /// </summary>
        Metal
    }

    public enum SignoType
    {
        Normal = 0,
        Express = 1,
        PIV = 2,
        White = 3,
        /// <summary>
        /// SignoSdkTest and the members after it have no explicit values and continue from White =
        /// 3, so SignoSdkTest is 4, Unknown is 8 and Signo25K is 9.
        /// </summary>
        SignoSdkTest,
        SignoReader,
        VentoReader,
        SignoLegacyReader,
        Unknown,
        Signo25K
    }

    public enum SoftCharging
    {
        Standard = 0,
        SEOS = 1,
        Smart = 2,
        Custom = 3,
    }

    public enum TerminalType
    {
        TerminalStripe = 0,
        Pigtail = 1,
        /// <summary>
        /// Contact and Contactless take 2 and 3, continuing from Pigtail = 1.
        /// </summary>
        Contact,
        Contactless
    }
}
