/*
 * Application identifiers for the updater package, its applet, the individual updater instances
 * and a PSAM applet. Each one is built from the same "A000000382" registered part plus its own PIX
 * string, and the values are exposed as static fields.
 */
using QuaroFen.Smartcard;
using QuaroFen.Smartcard.GlobalPlatform;

namespace QuaroFen.Smartcard.Reader.Artemis.Updater
{
    public class AIDs
    {
        public AIDs() { }
        /// <summary>
        /// Setup installs each updater instance from this package and UpdaterApplet. CleanCard
        /// deletes the package along with the instance list built in BaseInstaller.
        /// </summary>
        public static AID UpdaterPackage = new AID("A000000382", "0011000100");
        public static AID UpdaterApplet = new AID("A000000382", "0011000101");
        public static AID CoreLpc1114Updater = new AID("A000000382", "0012000101");
        public static AID ConfigurationUpdater = new AID("A000000382", "0013000101");
        public static AID FirmwareUpdater = new AID("A000000382", "0014000101");
        public static AID FirmwareUpdater_R8Plus = new AID("A000000382", "0014000201");
        public static AID SdrFirmwareUpdater = new AID("A000000382", "0015000101");
        public static AID KeypadFirmwareUpdater = new AID("A000000382", "0016000101");
        public static AID KeyrollerUpdater = new AID("A000000382", "0017000101");
        public static AID SideCarUpdater = new AID("A000000382", "0020000101");
        /// <summary>
        /// PsamApplet and UpdaterApplet are not among the AIDs that BaseInstaller passes to
        /// gp.Delete.
        /// </summary>
        public static AID PsamApplet = new AID("A000000382", "000B000101");
        public static AID CoreLpc1227Updater = new AID("A000000382", "0021000101");
        public static AID CoreLpc1227OemUpdater = new AID("A000000382", "0025000101");
        public static AID Older_Deprecated_DotNetAppUpdater = new AID("A000000382", "0026000101");
        public static AID DotNetAppUpdater = new AID("A000000382", "0026000201");
        public static AID BtSmartUpdater = new AID("A000000382","0027000101");
        public static AID SmartModuleUpdater = new AID("A000000382","002E000101");
    }
}
