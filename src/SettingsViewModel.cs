/*
 * Backs the settings page. LoadCMD reads each stored value, or its default, into bound properties,
 * taking the tile setting from whether the tile is actually pinned; UnloadCMD writes the values
 * back. After confirmation, ResetAllCMD empties the database and settings and opens the first-run
 * page. The other commands open the store review page and an email draft. Toggling the tile
 * property acts on the tile at once, separately from the write-back on unload.
 */
using System;
using System.Windows;
using System.Threading;
using System.Globalization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Phone.Tasks;

namespace Metroclass
{
    public class SettingsViewModel : ViewModelBase
    {
        public SettingsViewModel()
        {
            LoadCMD = new RelayCommand(() => Loaded());
            UnloadCMD = new RelayCommand(() => Unloaded());
            ResetAllCMD = new RelayCommand(() => ResetAll());
            RateAppCMD = new RelayCommand(() => RateApp());
            FeedbackCMD = new RelayCommand(() => SendFeedback());
        }

        /// <summary>
        /// Each read uses the same key string that Unloaded writes, so the keys must be kept in
        /// step between the two methods.
        /// </summary>
        private void Loaded()
        {
            this.LanguageSetting = SettingsHelper.GetValueOrDefault("Language", SettingsHelper.LanguageSettingDefault);
            this.TermStartSetting = SettingsHelper.GetValueOrDefault("TermStart", SettingsHelper.TermStartSettingDefault);
            this.TermEndSetting = SettingsHelper.GetValueOrDefault("TermEnd", SettingsHelper.TermEndSettingDefault);
            this.MaxClassesNumSetting = SettingsHelper.GetValueOrDefault("MaxClassesNum", SettingsHelper.MaxClassesNumSettingDefault);
            // Because the field starts false, finding a pinned tile here runs the setter's
            // UpdateSecondaryTile(true) during load.
            this.PinNextClassTileSetting = SettingsHelper.GetSecondaryTileSetting();
            this.ShowHomeworkCountSetting = SettingsHelper.GetValueOrDefault("ShowHomeworkCount", SettingsHelper.ShowHomworkCountSettingDefault);
        }

        /// <summary>
        /// Edits made on this page reach App.Settings only here, and not once ResetAll has cleared
        /// the store, so its defaults stay. The tile count is refreshed after all values are stored,
        /// including ShowHomeworkCount.
        /// </summary>
        private void Unloaded()
        {
            if (SettingsHelper.CheckInitialized())
            {
                SettingsHelper.AddOrUpdateValue("Language", _languagesetting);
                SettingsHelper.AddOrUpdateValue("TermStart", _termstartsetting);
                SettingsHelper.AddOrUpdateValue("TermEnd", _termendsetting);
                SettingsHelper.AddOrUpdateValue("MaxClassesNum", _maxclassesnumsetting);
                SettingsHelper.AddOrUpdateValue("PinNextClassTile", _pinnextclasstilesetting);
                SettingsHelper.AddOrUpdateValue("ShowHomeworkCount", _showhomeworkcountsetting);
            }
            TileHelper.UpdateTileCount();
        }

        /// <summary>
        /// Any result other than OK leaves everything as it is. On OK the database is purged before
        /// the settings are cleared, and only then is the first-run page opened.
        /// </summary>
        private void ResetAll()
        {
            if (MessageBox.Show(Res.Lang.ResetAllMsg, Res.Lang.Warning, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                SterlingService.Current.Database.Purge();
                SettingsHelper.ClearInitializeConfig();
                MessageBox.Show(Res.Lang.ResetFinishMsg, Res.Lang.Done, MessageBoxButton.OK);
                NavigationService.Navigate("FirstRunPage");
            }
        }

        private void RateApp()
        {
            // Opens the platform's Marketplace review page for this app.
            MarketplaceReviewTask review = new MarketplaceReviewTask();
            review.Show();
        }

        private void SendFeedback()
        {
            var mailtask = new EmailComposeTask();
            // The subject is the localized title prefix followed by the app name.
            mailtask.Subject = Res.Lang.FeedbackMailTitle + "Metroclass";
            mailtask.To = "feedback@app.example";
            mailtask.Show();
        }

        private void VisitBlog()
        {
            var blogtask = new WebBrowserTask();
            blogtask.Uri = new Uri("http://");
            blogtask.Show();
        }

        public RelayCommand LoadCMD { get; private set; }

        public RelayCommand UnloadCMD { get; private set; }

        public RelayCommand ResetAllCMD { get; private set; }

        public RelayCommand RateAppCMD { get; private set; }

        public RelayCommand FeedbackCMD { get; private set; }
        
        /// <summary>
        /// Setters raise PropertyChanged only on a real change. DateTime values compare by ticks,
        /// so the same date at a different time of day counts as a change.
        /// </summary>
        private int _languagesetting;
        public int LanguageSetting
        {
            get { return _languagesetting; }
            set
            {
                if (value != _languagesetting)
                {
                    _languagesetting = value;
                    RaisePropertyChanged("LanguageSetting");
                }
            }
        }

        private DateTime _termstartsetting;
        public DateTime TermStartSetting
        {
            get { return _termstartsetting; }
            set
            {
                if (value != _termstartsetting)
                {
                    _termstartsetting = value;
                    RaisePropertyChanged("TermStartSetting");
                }
            }
        }

        private DateTime _termendsetting;
        public DateTime TermEndSetting
        {
            get { return _termendsetting; }
            set
            {
                if (value != _termendsetting)
                {
                    _termendsetting = value;
                    RaisePropertyChanged("TermEndSetting");
                }
            }
        }

        private int _maxclassesnumsetting;
        public int MaxClassesNumSetting
        {
            get { return _maxclassesnumsetting; }
            set
            {
                if (value != _maxclassesnumsetting)
                {
                    _maxclassesnumsetting = value;
                    RaisePropertyChanged("MaxClassesNumSetting");
                }
            }
        }

        private bool _pinnextclasstilesetting;
        public bool PinNextClassTileSetting
        {
            get { return _pinnextclasstilesetting; }
            set
            {
                if (value != _pinnextclasstilesetting)
                {
                    _pinnextclasstilesetting = value;
                    RaisePropertyChanged("PinNextClassTileSetting");
                    // Passes the new value to TileHelper on each change, independently of the
                    // write-back in Unloaded.
                    TileHelper.UpdateSecondaryTile(_pinnextclasstilesetting);
                }
            }
        }

        private bool _showhomeworkcountsetting;
        public bool ShowHomeworkCountSetting
        {
            get { return _showhomeworkcountsetting; }
            set
            {
                if (value != _showhomeworkcountsetting)
                {
                    _showhomeworkcountsetting = value;
                    RaisePropertyChanged("ShowHomeworkCountSetting");
                }
            }
        }

        /// <summary>
        /// Captures the thread culture when the view model is created; nothing in this class
        /// changes it afterwards.
        /// </summary>
        private CultureInfo _localculture = Thread.CurrentThread.CurrentCulture;
        public CultureInfo LocalCulture
        {
            get { return _localculture; }
            set
            {
                if (value != _localculture)
                {
                    _localculture = value;
                    RaisePropertyChanged("LocalCulture");
                }
            }
        }
    }
}
