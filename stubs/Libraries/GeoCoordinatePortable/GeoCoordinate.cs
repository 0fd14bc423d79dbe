// Stand-in for GeoCoordinatePortable.GeoCoordinate: great-circle distance between two points.
using System;

namespace GeoCoordinatePortable
{
    public class GeoCoordinate
    {
        const double EarthRadius = 6376500.0;

        /// <summary>
        /// Unlike the library, whose setter rejects values outside -90 to 90, this setter takes any
        /// value; only the constructor checks the range.
        /// </summary>
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public GeoCoordinate(double latitude, double longitude)
        {
            if (latitude < -90 || latitude > 90)
                throw new ArgumentOutOfRangeException(nameof(latitude));
            if (longitude < -180 || longitude > 180)
                throw new ArgumentOutOfRangeException(nameof(longitude));
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Haversine distance in metres.
        /// </summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            if (other == null)
                throw new ArgumentNullException(nameof(other));
            double lat1 = Latitude * Math.PI / 180.0;
            double lat2 = other.Latitude * Math.PI / 180.0;
            double dLat = lat2 - lat1;
            double dLon = (other.Longitude - Longitude) * Math.PI / 180.0;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return EarthRadius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
