/*
 * Holds default setting values and static helpers around the App.Settings key-value store: sample
 * data seeding, the first-run flag, culture selection, tile state, and typed reads and writes.
 * Reads go through GetValueOrDefault, so a missing key yields the matching default field. Writes
 * go through AddOrUpdateValue, and Save calls the store's own Save. ClearInitializeConfig wipes
 * every key, so afterwards all reads fall back to these defaults and CheckInitialized reports
 * false.
 */
using System;
using System.Linq;
using System.Threading;
using System.Globalization;
using Microsoft.Phone.Shell;

using Telerik.Windows.Controls;

namespace Metroclass
{
    public class SettingsHelper
    {
        public static int LanguageSettingDefault = 0;
        /// <summary>
        /// Static fields are evaluated once, so both term defaults hold the date the type was first
        /// used, not the date of each read.
        /// </summary>
        public static DateTime TermStartSettingDefault = DateTime.Today;
        public static DateTime TermEndSettingDefault = DateTime.Today;
        public static int MaxClassesNumSettingDefault = 10;
        public static bool PinNextclassTileSettingDefault = false;
        public static bool ShowHomworkCountSettingDefault = false;

        /// <summary>
        /// Seeds the database with two sample courses and two sample homework items, saving each
        /// one separately.
        /// </summary>
        public static void InitializeDatabase()
        {
            var class_1 = new Course();
            var class_2 = new Course();
            // Parsing a bare time gives that time on the current date. ClassesData orders by
            // TimeOfDay only, so the date part does not matter there.
            class_1.StartTime = DateTime.Parse("10:00");
            class_1.Name = "Sample";
            class_1.EndTime = DateTime.Parse("11:40");
            class_1.Day = (int)Days.Monday;
            class_1.Location = "Baskerville";
            class_1.Teacher = "Sherlock Holmes";
            class_1.Save();
            class_2.StartTime = DateTime.Parse("17:10");
            class_2.Name = "Sample";
            class_2.EndTime = DateTime.Parse("18:00");
            class_2.Day = (int)Days.Tuesday;
            class_2.Location = "Boston";
            class_2.Teacher = "Peter Bishop";
            class_2.Save();
            var homework_1 = new Homework();
            var homework_2 = new Homework();
            homework_1.Course = "Sample 1";
            homework_1.Content = "Sample content";
            homework_1.CreateDate = DateTime.Parse("2012/2/1");
            homework_1.DueDate = DateTime.Parse("2012/3/1");
            homework_2.Course = "Sample 2";
            homework_2.Content = "Sample content text" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line" +
                "\nSecond Line";
            homework_2.DueDate = DateTime.Parse("2012/3/1");
            homework_2.CreateDate = DateTime.Parse("2012/2/10");
            homework_2.IsCompleted = true;
            homework_1.Save();
            homework_2.Save();
        }

        public static bool CheckInitialized()
        {
            // Returns true only when the flag exists and holds true; a stored non-bool value would
            // make the cast throw.
            if (App.Settings.Contains("Initialized"))
            {
                if ((bool)App.Settings["Initialized"])
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        public static void InitializeConfig()
        {
            App.Settings["Initialized"] = true;
        }

        public static void ClearInitializeConfig()
        {
            // Removes every setting, not only the first-run flag, so language, term dates and tile
            // choices all revert to their defaults on the next read.
            App.Settings.Clear();
        }

        public static void CheckLanguage()
        {
            int languageSetting = SettingsHelper.GetValueOrDefault<int>("Language", SettingsHelper.LanguageSettingDefault);
            CultureInfo culture;
            // A stored 0 keeps the thread's current culture, 1 and 2 pick fixed cultures, and any
            // other value falls back to en-US.
            switch (languageSetting)
            {
                case 0:
                    culture = Thread.CurrentThread.CurrentCulture;
                    break;
                case 1:
                    culture = new CultureInfo("en-US");
                    break;
                case 2:
                    culture = new CultureInfo("zh-CN");
                    break;
                default:
                    culture = new CultureInfo("en-US");
                    break;
            }
            // Sets the resource culture used by later string lookups and gives Telerik's input
            // controls the same resource manager, so both show one language.
            Res.Lang.Culture = culture;
            InputLocalizationManager.Instance.ResourceManager = Res.Lang.ResourceManager;
        }

        public static bool GetSecondaryTileSetting()
        {
            //We only have 1 secondary now
            var secondaryTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("Tile=Nextclass"));
            // The result depends only on whether a matching tile is pinned; the stored preference
            // is never read here.
            if (secondaryTile == null)
            {
                // If the tile is deleted from outside of the app,
                // the value should also be modified.
                AddOrUpdateValue("PinNextClassTile", false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns whether the store was changed. Storing 10 under a key that already holds a boxed
        /// 10 compares equal through Object.Equals, so nothing is written and the result is false.
        /// A missing key is always added and returns true.
        /// </summary>
        public static bool AddOrUpdateValue(string Key, Object value)
        {
            bool valueChanged = false;

            // If the key exists
            if (App.Settings.Contains(Key))
            {
                // If the value has changed
                if (!Object.Equals(App.Settings[Key], value))
                {
                    // Store the new value
                    App.Settings[Key] = value;
                    valueChanged = true;
                }
            }
            // Otherwise create the key.
            else
            {
                App.Settings.Add(Key, value);
                valueChanged = true;
            }
            return valueChanged;
        }

        public static T GetValueOrDefault<T>(string Key, T defaultValue)
        {
            T value;
            if (App.Settings.Contains(Key))
            {
                // The stored object is cast straight to T, so its runtime type must match. A value
                // stored as int but read as long throws, and so does a null read as a value type.
                value = (T)App.Settings[Key];
            }
            else
            {
                value = defaultValue;
            }
            return value;
        }

        public static void Save()
        {
            App.Settings.Save();
        }
    }
}
