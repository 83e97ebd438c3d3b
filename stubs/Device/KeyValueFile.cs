// Part of the device stand-in (Xamarin.Essentials' Preferences and SecureStorage, the device id):
// string values kept in one file in the app's data folder, written through on each change and read
// back when DeviceState.DataFolder changes. One line a value: key=value, both URI-escaped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StandIn
{
    internal class KeyValueFile
    {
        private readonly string fileName;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private string path;
        private int loadedGeneration = -1;

        public KeyValueFile(string fileName)
        {
            this.fileName = fileName;
        }

        public string Get(string key)
        {
            lock (values)
            {
                Load();
                return values.TryGetValue(key, out var value) ? value : null;
            }
        }

        public string GetOrAdd(string key, Func<string> create)
        {
            lock (values)
            {
                Load();
                if (!values.TryGetValue(key, out var value))
                {
                    value = create();
                    values[key] = value;
                    Save();
                }
                return value;
            }
        }

        /// <summary>A null value removes the key.</summary>
        public void Set(string key, string value)
        {
            if (value == null)
            {
                Remove(key);
                return;
            }
            lock (values)
            {
                Load();
                values[key] = value;
                Save();
            }
        }

        public bool Remove(string key)
        {
            lock (values)
            {
                Load();
                if (!values.Remove(key))
                {
                    return false;
                }
                Save();
                return true;
            }
        }

        public void Clear()
        {
            lock (values)
            {
                Load();
                values.Clear();
                Save();
            }
        }

        private void Load()
        {
            var generation = DeviceState.Generation;
            if (generation == loadedGeneration)
            {
                return;
            }
            path = Path.Combine(DeviceState.DataFolder, fileName);
            values.Clear();
            if (File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    var separator = line.IndexOf('=');
                    if (separator > 0)
                    {
                        values[Uri.UnescapeDataString(line.Substring(0, separator))] = Uri.UnescapeDataString(line.Substring(separator + 1));
                    }
                }
            }
            loadedGeneration = generation;
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, values.Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value)));
        }
    }
}
