// Stand-in for Android.OS Bundle, binders, Messenger, Build, Vibrator, Process and ParcelUuid of
// the phone. Build describes the simulated phone (Android 12, release keys).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.OS
{
    /// <summary>
    /// Bundle keeps typed values by key, and a getter whose stored value has another type gives the
    /// default. Messenger hands messages straight to a Handler in this process through its binder.
    /// VibrationEffect, Vibrator and Process act on the simulated phone.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle() { }

        public Bundle(Bundle other)
        {
            foreach (var kv in other.values)
                values[kv.Key] = kv.Value;
        }

        public bool IsEmpty => values.Count == 0;
        public int Size() => values.Count;
        public ICollection<string> KeySet() => values.Keys.ToList();
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public void Remove(string key) => values.Remove(key);
        public void Clear() => values.Clear();

        public void PutByteArray(string key, byte[] value) => values[key] = value;
        public void PutString(string key, string value) => values[key] = value;
        public void PutInt(string key, int value) => values[key] = value;
        public void PutLong(string key, long value) => values[key] = value;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public void PutBundle(string key, Bundle value) => values[key] = value;

        T Get<T>(string key, T defaultValue) => key != null && values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public byte[] GetByteArray(string key) => Get<byte[]>(key, null);
        public string GetString(string key) => Get<string>(key, null);
        public string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public long GetLong(string key, long defaultValue = 0) => Get(key, defaultValue);
        public bool GetBoolean(string key, bool defaultValue = false) => Get(key, defaultValue);
        public Bundle GetBundle(string key) => Get<Bundle>(key, null);
        public object Get(string key) => Get<object>(key, null);
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public class RemoteException : Java.Lang.Exception
    {
        public RemoteException(string message) : base(message) { }
    }

    public class DeadObjectException : RemoteException
    {
        public DeadObjectException(string message) : base(message) { }
    }

    /// <summary>Sends messages to a handler, in this process, through the binder it hands out.</summary>
    public sealed class Messenger : Java.Lang.Object
    {
        sealed class MessengerBinder : Binder
        {
            public MessengerBinder(Handler target) { Target = target; }
            public Handler Target { get; }
        }

        readonly MessengerBinder binder;

        public Messenger(Handler target)
        {
            binder = new MessengerBinder(target ?? throw new ArgumentNullException(nameof(target)));
        }

        public Messenger(IBinder target)
        {
            // Android accepts any messenger binder, also from another process; here only a binder
            // made by this class is taken and anything else throws.
            binder = target as MessengerBinder ?? throw new Java.Lang.IllegalArgumentException("The binder is not a messenger's binder");
        }

        public IBinder Binder => binder;

        public void Send(Message message)
        {
            // Android, sending to a handler in the same process, ignores a refused message; here
            // it throws DeadObjectException.
            if (!binder.Target.SendMessage(message))
                throw new DeadObjectException("The messenger's target has quit");
        }
    }

    public enum BuildVersionCodes
    {
        Base = 1, Base11 = 2, Cupcake = 3, Donut = 4, Eclair = 5, Eclair01 = 6, EclairMr1 = 7, Froyo = 8,
        Gingerbread = 9, GingerbreadMr1 = 10, Honeycomb = 11, HoneycombMr1 = 12, HoneycombMr2 = 13,
        IceCreamSandwich = 14, IceCreamSandwichMr1 = 15, JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18,
        Kitkat = 19, KitkatWatch = 20, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25,
        O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33,
    }

    public static class Build
    {
        public static string Manufacturer => "StandIn";
        public static string Brand => "standin";
        public static string Model => "Phone 1";
        public static string Device => "phone1";
        public static string Product => "phone1";
        public static string Tags => "release-keys";
        public static string Type => "user";
        public static string Fingerprint => "standin/phone1/phone1:12/SP1A.210812.016/1:user/release-keys";

        public static class VERSION
        {
            public static string Release => "12";
            public static BuildVersionCodes SdkInt => BuildVersionCodes.S;
            public static int Sdk => (int)SdkInt;
        }
    }

    public sealed class VibrationEffect : Java.Lang.Object
    {
        VibrationEffect(long[] timings, int repeat)
        {
            Timings = timings;
            Repeat = repeat;
        }

        internal long[] Timings { get; }
        internal int Repeat { get; }

        /// <summary>Durations alternate off and on, starting with off; repeat -1 plays once.</summary>
        public static VibrationEffect CreateWaveform(long[] timings, int repeat)
        {
            if (timings == null || timings.Length == 0 || timings.Any(t => t < 0))
                throw new Java.Lang.IllegalArgumentException("timings must be non-empty and not negative");
            if (repeat < -1 || repeat >= timings.Length)
                throw new Java.Lang.IllegalArgumentException("repeat index out of range");
            return new VibrationEffect(timings, repeat);
        }

        /// <summary>
        /// The amplitude is ignored here and not checked, as Android checks it.
        /// </summary>
        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new VibrationEffect(new long[] { 0, milliseconds }, -1);
    }

    public class Vibrator : Java.Lang.Object
    {
        internal Vibrator() { }

        public static Vibrator FromContext(Android.Content.Context context) => (Vibrator)context.GetSystemService(Android.Content.Context.VibratorService);

        public bool HasVibrator => true;

        /// <summary>Shows the vibration as a notice on the screen: the total time the motor runs.</summary>
        public void Vibrate(VibrationEffect effect)
        {
            long on = 0;
            for (int i = 1; i < effect.Timings.Length; i += 2)
                on += effect.Timings[i];
            Android.StandIn.Phone.Notice("vibrate " + on + " ms" + (effect.Repeat >= 0 ? " (repeating)" : ""));
        }

        public void Vibrate(long milliseconds) => Vibrate(VibrationEffect.CreateOneShot(milliseconds, -1));

        public void Cancel() { }
    }

    public static class Process
    {
        public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;

        /// <summary>Killing this process ends the program at once, without the activity's lifecycle.</summary>
        public static void KillProcess(int pid)
        {
            // Only this program's own pid has an effect; any other pid is ignored.
            if (pid == MyPid())
                Android.StandIn.Launcher.Kill();
        }
    }

    public sealed class ParcelUuid : Java.Lang.Object
    {
        public ParcelUuid(Java.Util.UUID uuid)
        {
            Uuid = uuid ?? throw new ArgumentNullException(nameof(uuid));
        }

        public Java.Util.UUID Uuid { get; }

        public static ParcelUuid FromString(string uuid) => new ParcelUuid(Java.Util.UUID.FromString(uuid));

        public override string ToString() => Uuid.ToString();

        public override bool Equals(object obj) => obj is ParcelUuid p && p.Uuid.Equals(Uuid);

        public override int GetHashCode() => Uuid.GetHashCode();
    }
}
