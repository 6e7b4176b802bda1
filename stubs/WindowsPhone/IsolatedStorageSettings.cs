// Stand-in for the Windows Phone SDK's IsolatedStorageSettings: the app's settings, kept in the app's
// isolated storage (System.IO.IsolatedStorage, which .NET serves), each value with its own type.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "ApplicationSettings";

        private static IsolatedStorageSettings applicationSettings;

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private IsolatedStorageSettings()
        {
            Reload();
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                    applicationSettings = new IsolatedStorageSettings();
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public void Clear()
        {
            values.Clear();
        }

        /// <summary>
        /// Writes every entry as one line: key, type and value, the value in the invariant culture.
        /// </summary>
        public void Save()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(new IsolatedStorageFileStream(FileName, FileMode.Create, store)))
            {
                foreach (var entry in values)
                {
                    var text = entry.Value is DateTime
                        ? ((DateTime)entry.Value).ToString("o", CultureInfo.InvariantCulture)
                        : Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
                    // Keeps each value only as text with its type name, so Reload gives back
                    // DateTime and the types Convert.ChangeType can build from a string, such as
                    // numbers, bool and string. The phone's class serializes values with
                    // DataContractSerializer, which also keeps objects of the app's own classes.
                    writer.WriteLine(entry.Key + "\t" + entry.Value.GetType().FullName + "\t" + text);
                }
            }
        }

        /// <summary>
        /// Reads the stored entries again, as a newly started app process does.
        /// </summary>
        internal void Reload()
        {
            values.Clear();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return;
                using (var reader = new StreamReader(new IsolatedStorageFileStream(FileName, FileMode.Open, store)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var parts = line.Split('\t');
                        var type = Type.GetType(parts[1]);
                        values[parts[0]] = type == typeof(DateTime)
                            ? DateTime.Parse(parts[2], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                            : Convert.ChangeType(parts[2], type, CultureInfo.InvariantCulture);
                    }
                }
            }
        }
    }
}
