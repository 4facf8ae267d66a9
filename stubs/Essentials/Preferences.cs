// Stand-in for Xamarin.Essentials.Preferences: values kept in a JSON file (env JALDETIX_PREFERENCES, default
// preferences.json in the phone's data folder), read when the program starts and written on each Set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using StandIn;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();
        static Dictionary<string, string> values;

        static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("JALDETIX_PREFERENCES");
                return string.IsNullOrEmpty(path) ? Path.Combine(Phone.DataFolder, "preferences.json") : path;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    var path = FilePath;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static string Read(string key)
        {
            lock (gate) return Values.TryGetValue(key, out var v) ? v : null;
        }

        static void Write(string key, string value)
        {
            lock (gate)
            {
                if (value == null) Values.Remove(key); else Values[key] = value;
                var path = FilePath;
                var dir = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(dir);
                File.WriteAllText(path, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;

        public static bool Get(string key, bool defaultValue) => bool.TryParse(Read(key), out var v) ? v : defaultValue;

        public static double Get(string key, double defaultValue) =>
            double.TryParse(Read(key), NumberStyles.Float, inv, out var v) ? v : defaultValue;

        public static DateTime Get(string key, DateTime defaultValue) =>
            DateTime.TryParse(Read(key), inv, DateTimeStyles.RoundtripKind, out var v) ? v : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value.ToString());

        public static void Set(string key, double value) => Write(key, value.ToString("R", inv));

        /// <summary>
        /// Xamarin.Essentials stores a DateTime as the long from ToBinary. This stub writes
        /// round-trip "O" text and reads it back with RoundtripKind.
        /// </summary>
        public static void Set(string key, DateTime value) => Write(key, value.ToString("O", inv));
    }
}
