/*
 * Loads the app's settings into bindable properties when constructed and writes them back when
 * SaveDataCMD runs. LoadData and SaveData use the same six settings keys, so renaming a key in one
 * means changing it in the other. Saving is refused while the term end is not after the term
 * start. Once accepted, SaveData stores every value, runs the SettingsHelper setup steps and the
 * tile refresh, and navigates to the main page.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Phone.Scheduler;
using System;
using System.Threading;
using System.Windows;

namespace Metroclass
{
    public class FirstRunViewModel : ViewModelBase
    {
        /// <summary>
        /// Captured from the current thread culture when the instance is created, before the
        /// constructor body runs. A later culture change is not reflected unless LocalCulture is
        /// set.
        /// </summary>
        private System.Globalization.CultureInfo _localculture = Thread.CurrentThread.CurrentCulture;

        #region Properties
        private int _languagesetting;
        private DateTime _termstartsetting;
        private DateTime _termendsetting;
        private int _maxclassesnumsetting;
        private bool _pinnextclasstilesetting;
        private bool _showhomeworkcountsetting;

        public RelayCommand SaveDataCMD { get; private set; }

        public int LanguageSetting
        {
            get
            {
                return _languagesetting;
            }
            set
            {
                if (value != _languagesetting)
                {
                    _languagesetting = value;

                    RaisePropertyChanged("LanguageSetting");
                }
            }
        }

        public DateTime TermStartSetting
        {
            get
            {
                return _termstartsetting;
            }
            set
            {
                if (value != _termstartsetting)
                {
                    _termstartsetting = value;

                    RaisePropertyChanged("TermStartSetting");
                }
            }
        }
        public DateTime TermEndSetting
        {
            get
            {
                return _termendsetting;
            }
            set
            {
                if (value != _termendsetting)
                {
                    _termendsetting = value;

                    RaisePropertyChanged("TermEndSetting");
                }
            }
        }
        public int MaxClassesNumSetting
        {
            get
            {
                return _maxclassesnumsetting;
            }
            set
            {
                if (value != _maxclassesnumsetting)
                {
                    _maxclassesnumsetting = value;

                    RaisePropertyChanged("MaxClassesNumSetting");
                }
            }
        }
        public bool PinNextClassTileSetting
        {
            get
            {
                return _pinnextclasstilesetting;
            }
            set
            {
                if (value != _pinnextclasstilesetting)
                {
                    _pinnextclasstilesetting = value;

                    RaisePropertyChanged("PinNextClassTileSetting");
                }
            }
        }
        public bool ShowHomeworkCountSetting
        {
            get
            {
                return _showhomeworkcountsetting;
            }
            set
            {
                if (value != _showhomeworkcountsetting)
                {
                    _showhomeworkcountsetting = value;

                    RaisePropertyChanged("ShowHomeworkCountSetting");
                }
            }
        }
        public System.Globalization.CultureInfo LocalCulture
        {
            get
            {
                return _localculture;
            }
            set
            {
                if (value != _localculture)
                {
                    _localculture = value;

                    RaisePropertyChanged("LocalCulture");
                }
            }
        }
        #endregion
        /// <summary>
        /// LoadData runs inside the constructor, so a new instance already holds stored or default
        /// values for every setting.
        /// </summary>
        public FirstRunViewModel()
        {
            SaveDataCMD = new RelayCommand(() => SaveData());
            LoadData();
        }

        /// <summary>
        /// Each setting falls back to its SettingsHelper default when its key is absent.
        /// </summary>
        public void LoadData()
        {
            // Defaults apply per key. A missing TermEnd, for example, gets
            // SettingsHelper.TermEndSettingDefault while the other values still come from storage.
            LanguageSetting = SettingsHelper.GetValueOrDefault("Language", SettingsHelper.LanguageSettingDefault);
            TermStartSetting = SettingsHelper.GetValueOrDefault("TermStart", SettingsHelper.TermStartSettingDefault);
            TermEndSetting = SettingsHelper.GetValueOrDefault("TermEnd", SettingsHelper.TermEndSettingDefault);
            MaxClassesNumSetting = SettingsHelper.GetValueOrDefault("MaxClassesNum", SettingsHelper.MaxClassesNumSettingDefault);
            PinNextClassTileSetting = SettingsHelper.GetValueOrDefault("PinNextClassTile", SettingsHelper.PinNextclassTileSettingDefault);
            ShowHomeworkCountSetting = SettingsHelper.GetValueOrDefault("ShowHomeworkCount", SettingsHelper.ShowHomworkCountSettingDefault);
        }

        /// <summary>
        /// When validation fails, nothing is written and no navigation happens, so the stored
        /// settings stay as they were.
        /// </summary>
        public void SaveData()
        {
            // A term whose start and end are the same DateTime fails this test. The comparison
            // includes the time of day as well as the date.
            if (TermEndSetting <= TermStartSetting)
            {
                MessageBox.Show(Res.Lang.TermDateMsg, Res.Lang.Error, MessageBoxButton.OK);
            }
            else
            {
                // Values are written from the backing fields, which always match the properties
                // because the setters assign them directly.
                SettingsHelper.AddOrUpdateValue("Language", _languagesetting);

                SettingsHelper.AddOrUpdateValue("TermStart", _termstartsetting);

                SettingsHelper.AddOrUpdateValue("TermEnd", _termendsetting);

                SettingsHelper.AddOrUpdateValue("MaxClassesNum", _maxclassesnumsetting);

                SettingsHelper.AddOrUpdateValue("PinNextClassTile", _pinnextclasstilesetting);

                SettingsHelper.AddOrUpdateValue("ShowHomeworkCount", _showhomeworkcountsetting);

                // Setup runs only after all six values are stored. TileHelper.UpdateTileCount
                // reads the ShowHomeworkCount key, so it sees the value just written. It also
                // queries SterlingService.Current.Database, so the Sterling service must already
                // be started.
                SettingsHelper.CheckLanguage();
                SettingsHelper.InitializeConfig();
                SettingsHelper.InitializeDatabase();
                TileHelper.UpdateTileCount();
                // Navigation comes last, after the settings, database and tile have been prepared.
                NavigationService.Navigate("MainPage");
            }
        }
    }
}
