// Stand-in for the Xamarin.Essentials application and device information, battery and launcher
// (the served package only throws off a device): answers from the running process and machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string Name
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                return assembly.GetName().Name;
            }
        }
    }

    public struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string m_name;

        private DevicePlatform(string name)
        {
            m_name = name;
        }

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static DevicePlatform Create(string name) => new DevicePlatform(name);

        public bool Equals(DevicePlatform other) => string.Equals(m_name, other.m_name, StringComparison.Ordinal);
        public override bool Equals(object obj) => obj is DevicePlatform && Equals((DevicePlatform)obj);
        public override int GetHashCode() => m_name == null ? 0 : m_name.GetHashCode();
        public override string ToString() => m_name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>The operating system the process runs on.</summary>
        public static DevicePlatform Platform => DevicePlatform.Create(Environment.OSVersion.Platform.ToString());
    }

    public static class Battery
    {
        /// <summary>
        /// Charge from 0.0 to 1.0, read from the first battery the system reports; 1.0 on a
        /// machine without a battery.
        /// </summary>
        public static double ChargeLevel
        {
            get
            {
                const string powerSupply = "/sys/class/power_supply";
                if (Directory.Exists(powerSupply))
                {
                    foreach (var dir in Directory.GetDirectories(powerSupply, "BAT*"))
                    {
                        var capacity = Path.Combine(dir, "capacity");
                        int percent;
                        if (File.Exists(capacity) && int.TryParse(File.ReadAllText(capacity).Trim(), out percent))
                            return percent / 100.0;
                    }
                }
                return 1.0;
            }
        }
    }

    public static class Launcher
    {
        private static readonly List<Uri> s_opened = new List<Uri>();

        /// <summary>The addresses handed to the phone's browser or store so far.</summary>
        public static IReadOnlyList<Uri> Opened => s_opened;

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            lock (s_opened)
                s_opened.Add(uri);
            return Task.FromResult(true);
        }
    }
}
