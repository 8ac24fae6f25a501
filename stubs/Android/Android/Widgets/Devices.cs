// Stand-in for the phone's devices: Android.Media MediaPlayer, Android.Telephony TelephonyManager,
// Android.Hardware.Usb, Android.Nfc (with host card emulation) and the Android.Manifest
// permission names. Sounds are shown as notices on the phone's text screen; no USB device is
// attached; NFC is on, and NfcField plays a reader held to the phone.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.StandIn;

namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Nfc = "android.permission.NFC";
            public const string Internet = "android.permission.INTERNET";
        }
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        const int PlayMillis = 300;
        readonly int resId;
        Timer timer;

        MediaPlayer(int resId)
        {
            this.resId = resId;
        }

        /// <summary>A player for the raw resource with this id.</summary>
        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer(resid);

        public bool IsPlaying { get; private set; }

        public event EventHandler Completion;

        /// <summary>Plays the sound: shown as a notice; it ends by itself.</summary>
        public void Start()
        {
            if (IsPlaying)
                return;
            IsPlaying = true;
            Phone.Notice("sound 0x" + resId.ToString("x8"));
            timer = new Timer(_ => { IsPlaying = false; Completion?.Invoke(this, EventArgs.Empty); }, null, PlayMillis, Timeout.Infinite);
        }

        public void Stop()
        {
            timer?.Dispose();
            IsPlaying = false;
        }

        public void Release() => Stop();
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }

        public string Imei => "358240051111110";
    }
}

namespace Android.Hardware.Usb
{
    public class UsbDevice : Java.Lang.Object
    {
        public UsbDevice(string deviceName, int vendorId, int productId)
        {
            DeviceName = deviceName;
            VendorId = vendorId;
            ProductId = productId;
        }

        public string DeviceName { get; }
        public int VendorId { get; }
        public int ProductId { get; }
    }

    public class UsbManager : Java.Lang.Object
    {
        internal UsbManager() { }

        /// <summary>The attached USB devices by name; the phone has none.</summary>
        public IDictionary<string, UsbDevice> DeviceList => new Dictionary<string, UsbDevice>();
    }
}

namespace Android.Nfc
{
    public class NfcAdapter : Java.Lang.Object
    {
        internal NfcAdapter() { }

        public bool IsEnabled => true;
    }

    public class NfcManager : Java.Lang.Object
    {
        internal NfcManager() { }

        public NfcAdapter DefaultAdapter { get; } = new NfcAdapter();
    }
}

namespace Android.Nfc.CardEmulators
{
    public enum DeactivationReason { LinkLoss = 0, Deselected = 1 }

    /// <summary>
    /// A card emulated by the app. Its binder takes MSG_RESPONSE_APDU messages (what 1, the bytes in
    /// "data") and sends them to the reader, as SendResponseApdu does.
    /// </summary>
    public abstract class HostApduService : Android.App.Service
    {
        public const int MsgResponseApdu = 1;
        public const string ServiceInterface = "android.nfc.cardemulation.action.HOST_APDU_SERVICE";

        Messenger messenger;

        public abstract byte[] ProcessCommandApdu(byte[] commandApdu, Bundle extras);

        public abstract void OnDeactivated(DeactivationReason reason);

        public override IBinder OnBind(Intent intent)
        {
            NfcField.Attach(this);
            if (messenger == null)
                messenger = new Messenger(new Handler(Looper.MainLooper, msg =>
                {
                    if (msg.What == MsgResponseApdu)
                        SendResponseApdu(msg.Data.GetByteArray("data"));
                }));
            return messenger.Binder;
        }

        public override void OnDestroy()
        {
            NfcField.Detach(this);
            base.OnDestroy();
        }

        public void SendResponseApdu(byte[] responseApdu) => NfcField.Respond(responseApdu);

        public void NotifyUnhandled() => NfcField.Respond(null);
    }
}
