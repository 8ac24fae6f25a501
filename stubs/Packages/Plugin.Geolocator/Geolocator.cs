// Stand-in for the Plugin.Geolocator library: a machine without a location sensor; it answers
// with the position it was last given (SetPosition) and is unavailable until then.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(string message) : base(message)
        {
        }
    }

    public interface IGeolocator
    {
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(int timeoutMilliseconds = Timeout.Infinite, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        private static readonly Lazy<GeolocatorImplementation> s_current = new Lazy<GeolocatorImplementation>(() => new GeolocatorImplementation());

        public static IGeolocator Current => s_current.Value;
    }

    public class GeolocatorImplementation : IGeolocator
    {
        private Position m_position;

        public bool IsGeolocationAvailable => m_position != null;

        public bool IsGeolocationEnabled { get; set; } = true;

        /// <summary>Gives the device its position.</summary>
        public void SetPosition(double latitude, double longitude)
        {
            m_position = new Position { Latitude = latitude, Longitude = longitude, Timestamp = DateTimeOffset.UtcNow };
        }

        /// <summary>
        /// The timeout, token and heading flag are ignored. With no position set, or when disabled,
        /// this throws at once, where the library waits for a fix. Each result carries the current
        /// time, not the time its position was set.
        /// </summary>
        public Task<Position> GetPositionAsync(int timeoutMilliseconds = Timeout.Infinite, CancellationToken? token = null, bool includeHeading = false)
        {
            var position = m_position;
            if (!IsGeolocationEnabled || position == null)
                throw new GeolocationException("Position unavailable");
            return Task.FromResult(new Position { Latitude = position.Latitude, Longitude = position.Longitude, Timestamp = DateTimeOffset.UtcNow });
        }
    }
}
