// Stand-in for the Xam.Plugins.Settings package (not served by any registry here): the app's
// preferences, kept as JSON in the file named by the setting SYNELIN_SETTINGS (default
// settings.json in the user's local application data folder, under Synelin), so they survive a
// restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        int GetValueOrDefault(string key, int defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        double GetValueOrDefault(string key, double defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, int value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
        bool AddOrUpdateValue(string key, double value, string fileName = null);
        void Remove(string key, string fileName = null);
        void Clear(string fileName = null);
        bool Contains(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public class CrossSettings : ISettings
    {
        public static ISettings Current { get; } = new CrossSettings();

        readonly string path = Environment.GetEnvironmentVariable("SYNELIN_SETTINGS") is string setting && setting != ""
            ? setting
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Synelin", "settings.json");
        readonly object gate = new object();

        Dictionary<string, string> Load()
        {
            try { return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>(); }
            catch (Exception) { return new Dictionary<string, string>(); }
        }

        void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (gate)
                return Load().TryGetValue(key, out var text) ? parse(text) : defaultValue;
        }

        bool Set(string key, string value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
                return true;
            }
        }

        /// <summary>
        /// Every member here ignores fileName, so all keys share one JSON file; in
        /// Xam.Plugins.Settings, fileName picks a separate preferences store.
        /// </summary>
        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue, t => t);
        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => Get(key, defaultValue, t => int.Parse(t, CultureInfo.InvariantCulture));
        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, bool.Parse);
        public double GetValueOrDefault(string key, double defaultValue, string fileName = null) => Get(key, defaultValue, t => double.Parse(t, CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value.ToString());
        public bool AddOrUpdateValue(string key, double value, string fileName = null) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        public void Remove(string key, string fileName = null)
        {
            lock (gate)
            {
                var values = Load();
                if (values.Remove(key))
                    Save(values);
            }
        }

        public void Clear(string fileName = null)
        {
            lock (gate)
                Save(new Dictionary<string, string>());
        }

        public bool Contains(string key, string fileName = null)
        {
            lock (gate)
                return Load().ContainsKey(key);
        }
    }
}
