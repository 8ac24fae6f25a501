/*
 * A card-emulation service that receives command APDUs from the reader and passes them to the app
 * by broadcast. Each non-empty command goes out as a data broadcast, and deactivation goes out as
 * a link-loss broadcast. Apart from rejecting empty commands, it never answers a command directly.
 */
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.Nfc.CardEmulators;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Plugin.NFC
{
    /// <summary>
    /// Only the system NFC stack, which holds BIND_NFC_SERVICE, can bind this service. The
    /// identifiers it answers to come from the hceservice XML resource.
    /// </summary>
    [Service(Exported = true, Permission = "android.permission.BIND_NFC_SERVICE")]
    [IntentFilter(new[] { "android.nfc.cardemulation.action.HOST_APDU_SERVICE" })]
    [MetaData("android.nfc.cardemulation.host_apdu_service", Resource = "@xml/hceservice")]
    public class NFCService : HostApduService
    {
        private static byte[] SERVICE_NOT_IN_USE = new byte[] { 0x6F, 0x00 };
        const string TAG = "NFCService";
        public const string ACTION_DATA_AVAILABLE = "ArtemisManager.NFC.ACTION_DATA_AVAILABLE";
        public const string LINK_LOSS_NOTIFICATION = "ArtemisManager.NFC.LINK_LOSS_NOTIFICATION";
        public const string EXTRA_DATA = "ArtemisManager.NFC.EXTRA_DATA";

        public override void OnCreate()
        {
            base.OnCreate();
        }

        public override byte[] ProcessCommandApdu(byte[] apdu, Bundle extras)
        {
            // Null or empty commands get SERVICE_NOT_IN_USE immediately, and no broadcast is sent
            // for them.
            if (apdu == null || apdu.Length == 0)
            {
                return SERVICE_NOT_IN_USE;
            }

            Intent intent = new Intent(ACTION_DATA_AVAILABLE);
            // Setting the package limits delivery to receivers inside this app.
            intent.SetPackage(PackageName);
            intent.PutExtra(EXTRA_DATA, apdu);
            SendBroadcast(intent);

            // Returning null tells Android that no reply is sent yet. The reply comes later
            // through a separate path.
            return null;
        }

        public override void OnDeactivated([GeneratedEnum] DeactivationReason reason)
        {
            Intent intent = new Intent(LINK_LOSS_NOTIFICATION);
            intent.SetPackage(PackageName);
            SendBroadcast(intent);
        }
    }
}
