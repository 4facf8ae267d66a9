// Stand-in for Xamarin.Essentials (Contacts, Geolocation, Location): the phone's contacts come from a JSON file
// (env JALDETIX_CONTACTS, default contacts.json beside the program: [{"name":"...","phones":["..."]}]) and its
// location from env JALDETIX_LOCATION "lat,lng" (default Mexico City).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class ContactPhone
    {
        public ContactPhone(string phoneNumber) => PhoneNumber = phoneNumber;
        public string PhoneNumber { get; }
        public override string ToString() => PhoneNumber;
    }

    public class Contact
    {
        public string DisplayName { get; set; }
        public List<ContactPhone> Phones { get; set; } = new List<ContactPhone>();
        public override string ToString() => DisplayName;
    }

    public static class Contacts
    {
        class Entry { public string Name { get; set; } public List<string> Phones { get; set; } }

        public static async Task<IEnumerable<Contact>> GetAllAsync()
        {
            var path = Environment.GetEnvironmentVariable("JALDETIX_CONTACTS");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "contacts.json");
            // A missing file gives an empty contact list rather than an error.
            if (!File.Exists(path)) return new List<Contact>();
            var entries = JsonSerializer.Deserialize<List<Entry>>(await File.ReadAllTextAsync(path),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new List<Entry>();
            return entries.Select(e => new Contact
            {
                DisplayName = e.Name,
                Phones = (e.Phones ?? new List<string>()).Select(p => new ContactPhone(p)).ToList()
            }).ToList();
        }
    }

    public enum GeolocationAccuracy { Default, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) => DesiredAccuracy = accuracy;
        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// The request, and so its accuracy, is ignored here and no device fix is taken, unlike the
        /// library, which uses the accuracy when it queries the platform's location services.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var text = Environment.GetEnvironmentVariable("JALDETIX_LOCATION");
            if (string.IsNullOrWhiteSpace(text)) text = "19.4326,-99.1332";
            var parts = text.Split(',');
            // The environment text must be two comma-separated invariant-culture numbers, such as
            // "19.4326,-99.1332". Text without a comma throws IndexOutOfRangeException and a
            // non-number throws FormatException.
            return Task.FromResult(new Location(double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                                                double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture)));
        }
    }

    public enum DistanceUnits { Kilometers, Miles }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public static double CalculateDistance(Location from, Location to, DistanceUnits units)
        {
            double rad(double d) => d * Math.PI / 180;
            var dLat = rad(to.Latitude - from.Latitude);
            var dLng = rad(to.Longitude - from.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(rad(from.Latitude)) * Math.Cos(rad(to.Latitude)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            var km = 6371.0 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km / 1.609344 : km;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", Latitude, Longitude);
    }
}
