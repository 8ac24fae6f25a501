/*
 * Names three updater instance kinds with fixed values 0, 1 and 2.
 */
namespace QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer
{
    public enum UpdaterInstanceType
    {
        Config = 0,
        SNMPKeyRoll = 1,
        AppLoader = 2,
    }
}
