/*
 * Drives the main panorama screen of a class-schedule app by turning the term dates in settings,
 * plus today's courses and homework from the injected IDataService, into bindable text, numbers
 * and collections. Running LoadCMD calls ProcWeek, ProcClasses and ProcHomework in that order,
 * then starts a one-minute DispatcherTimer that repeats only the class and homework steps.
 * Messenger messages from the app bar and list boxes lead to page navigation, and the chosen
 * course or homework is handed over through the static App fields. Changing SelectedPanoramaIndex
 * swaps which app bar resource is bound.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Controls;
using BindableApplicationBar;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Metroclass.Model;
using Metroclass.Res;
using Wintellect.Sterling;

namespace Metroclass.ViewModel
{
    /// <summary>
    /// Every property setter returns early when the new value equals the old one, so
    /// RaisePropertyChanged fires only on a real change. The backing fields start with placeholder
    /// text, which stays on screen until the first load fills them.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Declarations

        /// <summary>
        /// The <see cref="IDataService" /> instance.
        /// </summary>
        private readonly IDataService _dataService;
        /// <summary>
        /// The course in progress. ProcClasses sets it, and it is null when no class is running or
        /// when today is out of term. ReceiveAppbarMessage action 0 opens its details, or shows the
        /// free-time message when it is null.
        /// </summary>
        private Course currentdata;
        /// <summary>
        /// Only ProcWeek sets this, and ProcClasses reads it, so ProcWeek has to run first, as
        /// Loaded does. Timer ticks don't call ProcWeek, so between loads this keeps the value from
        /// the latest Loaded call.
        /// </summary>
        private bool outofterm;
        /// <summary>
        /// Created anew on each Loaded call. The previous timer is stopped and unhooked first, so
        /// repeated loads never stack tick handlers.
        /// </summary>
        DispatcherTimer timer;

        #endregion

        #region Properties

        /// <summary>
        /// Compared by reference in the setter, so assigning the same resource instance again
        /// raises no change.
        /// </summary>
        private BindableApplicationBar.BindableApplicationBar _currentAppBar;
        /// <summary>
        /// Gets or sets the CurrentAppBar property.
        /// </summary>
        public BindableApplicationBar.BindableApplicationBar CurrentAppBar
        {
            get
            {
                return _currentAppBar;
            }

            set
            {
                if (_currentAppBar == value)
                {
                    return;
                }
                _currentAppBar = value;
                RaisePropertyChanged("CurrentAppBar");
            }
        }

        private int _selectedPanoramaIndex;
        /// <summary>
        /// Gets or sets the SelectedPanoramaIndex property.
        /// </summary>
        public int SelectedPanoramaIndex
        {
            get
            {
                return _selectedPanoramaIndex;
            }

            set
            {
                if (_selectedPanoramaIndex == value)
                {
                    return;
                }

                _selectedPanoramaIndex = value;
                RaisePropertyChanged("SelectedPanoramaIndex");
                // Maps the panorama page to an app bar resource: 0 gives overview, 1 gives today,
                // 2 gives homework, and any other index falls back to overview. The cast throws if
                // the resource under that key is not a BindableApplicationBar.
                switch (value)
                {
                    case 0:
                        CurrentAppBar = (BindableApplicationBar.BindableApplicationBar)App.Current.Resources["AppBarOverview"];
                        break;
                    case 1:
                        CurrentAppBar = (BindableApplicationBar.BindableApplicationBar)App.Current.Resources["AppBarToday"];
                        break;
                    case 2:
                        CurrentAppBar = (BindableApplicationBar.BindableApplicationBar)App.Current.Resources["AppBarHomework"];
                        break;
                    default:
                        CurrentAppBar = (BindableApplicationBar.BindableApplicationBar)App.Current.Resources["AppBarOverview"];
                        break;
                }
            }
        }

        private string _currentClass = Lang.NoCurrentClass;
        /// <summary>
        /// Gets or sets the CurrentClass property.
        /// </summary>
        public string CurrentClass
        {
            get
            {
                return _currentClass;
            }

            set
            {
                if (_currentClass == value)
                {
                    return;
                }
                _currentClass = value;
                RaisePropertyChanged("CurrentClass");
            }
        }

        /// <summary>
        /// Placeholder until ProcClasses runs. Out of term it becomes Lang.NoRemainClasses, and
        /// with no current class it becomes "-:-".
        /// </summary>
        private string _currentRemainTime = "- -";
        /// <summary>
        /// Gets or sets the CurrentRemainTime property.
        /// </summary>
        public string CurrentRemainTime
        {
            get
            {
                return _currentRemainTime;
            }

            set
            {
                if (_currentRemainTime == value)
                {
                    return;
                }
                _currentRemainTime = value;
                RaisePropertyChanged("CurrentRemainTime");
            }
        }

        /// <summary>
        /// Starts at 100 while CurrentProgress starts at 0. ProcClasses updates both from
        /// DateTimeHelper.GetDurationinMin, measured from the current class's start. Only the
        /// branch with a current class changes this value; the other branches zero CurrentProgress
        /// and leave the last duration in place.
        /// </summary>
        private int _currentduration = 100;
        /// <summary>
        /// Gets or sets the CurrentDuration property.
        /// </summary>
        public int CurrentDuration
        {
            get
            {
                return _currentduration;
            }

            set
            {
                if (value == _currentduration)
                {
                    return;
                }
                _currentduration = value;
                RaisePropertyChanged("CurrentDuration");
            }
        }

        private int _currentProgress;
        /// <summary>
        /// Gets or sets the CurrentProgress property.
        /// </summary>
        public int CurrentProgress
        {
            get
            {
                return _currentProgress;
            }

            set
            {
                if (_currentProgress == value)
                {
                    return;
                }
                _currentProgress = value;
                RaisePropertyChanged("CurrentProgress");
            }
        }

        private string _nextClass = Lang.NoNextClass;
        /// <summary>
        /// Gets or sets the NextClass property.
        /// </summary>
        public string NextClass
        {
            get
            {
                return _nextClass;
            }

            set
            {
                if (_nextClass == value)
                {
                    return;
                }
                _nextClass = value;
                RaisePropertyChanged("NextClass");
            }
        }

        private string _nextLocation = Lang.NoNextLocation;
        /// <summary>
        /// Gets or sets the NextLocation property.
        /// </summary>
        public string NextLocation
        {
            get
            {
                return _nextLocation;
            }

            set
            {
                if (_nextLocation == value)
                {
                    return;
                }
                _nextLocation = value;
                RaisePropertyChanged("NextLocation");
            }
        }

        /// <summary>
        /// Same shape as the "start - end" text ProcClasses builds for the next class, and
        /// ProcClasses writes this literal back whenever there is no next class.
        /// </summary>
        private string _nextDuration = "-:- - -:-";
        /// <summary>
        /// Gets or sets the NextDuration property.
        /// </summary>
        public string NextDuration
        {
            get
            {
                return _nextDuration;
            }

            set
            {
                if (_nextDuration == value)
                {
                    return;
                }
                _nextDuration = value;
                RaisePropertyChanged("NextDuration");
            }
        }

        /// <summary>
        /// Holds the unformatted Lang.ClassTotal text until ProcClasses replaces it with
        /// string.Format(Lang.ClassTotal, count), or with Lang.ClassTotalNoClass when out of term.
        /// </summary>
        private string _classTotal = Lang.ClassTotal;
        /// <summary>
        /// Gets or sets the ClassesTotal property.
        /// </summary>
        public string ClassesTotal
        {
            get
            {
                return _classTotal;
            }

            set
            {
                if (_classTotal == value)
                {
                    return;
                }
                _classTotal = value;
                RaisePropertyChanged("ClassesTotal");
            }
        }

        /// <summary>
        /// Like ClassesTotal, this starts as the raw format string and is filled by ProcClasses
        /// using the service's Remain count.
        /// </summary>
        private string _remainClasses = Lang.RemainClasses;
        /// <summary>
        /// Gets or sets the RemainClasses property.
        /// </summary>
        public string RemainClasses
        {
            get
            {
                return _remainClasses;
            }

            set
            {
                if (_remainClasses == value)
                {
                    return;
                }
                _remainClasses = value;
                RaisePropertyChanged("RemainClasses");
            }
        }

        /// <summary>
        /// Starts as the out-of-term text. ProcWeek sets it to the formatted week number when today
        /// is inside the term.
        /// </summary>
        private string _currentweek = Lang.CurrentWeekOut;
        /// <summary>
        /// Gets or sets the CurrentWeek property.
        /// </summary>
        public string CurrentWeek
        {
            get
            {
                return _currentweek;
            }

            set
            {
                if (_currentweek == value)
                {
                    return;
                }
                _currentweek = value;
                RaisePropertyChanged("CurrentWeek");
            }
        }

        private string _remainweek = Lang.NoRemainWeek;
        /// <summary>
        /// Gets or sets the RemainWeek property.
        /// </summary>
        public string RemainWeek
        {
            get
            {
                return _remainweek;
            }

            set
            {
                if (_remainweek == value)
                {
                    return;
                }
                _remainweek = value;
                RaisePropertyChanged("RemainWeek");
            }
        }

        /// <summary>
        /// Null until the first successful ProcClasses callback. Each callback assigns the
        /// service's collection, and a change is raised only when that is a different instance.
        /// </summary>
        private ObservableCollection<Course> _todayClasses;
        /// <summary>
        /// Gets or sets the TodayClasses property.
        /// </summary>
        public ObservableCollection<Course> TodayClasses
        {
            get
            {
                return _todayClasses;
            }

            set
            {
                if (_todayClasses == value)
                {
                    return;
                }

                _todayClasses = value;
                RaisePropertyChanged("TodayClasses");
            }
        }

        /// <summary>
        /// Null until ProcHomework succeeds, and replaced by reference on every successful refresh.
        /// </summary>
        private ObservableCollection<Homework> _todayHomework;
        /// <summary>
        /// Gets or sets the TodayHomework property.
        /// </summary>
        public ObservableCollection<Homework> TodayHomework
        {
            get
            {
                return _todayHomework;
            }

            set
            {
                if (_todayHomework == value)
                {
                    return;
                }

                _todayHomework = value;
                RaisePropertyChanged("TodayHomework");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the LoadCMD.
        /// </summary>
        public RelayCommand LoadCMD { get; private set; }

        #endregion

        /// <summary>
        /// Calls NavigationService.RemoveBackEntry before anything else. All three registrations
        /// are tied to this instance. The two ListBoxAction registrations share a token but differ
        /// in message type, and MVVM Light's Messenger delivers by type as well as token, so a
        /// Course message reaches only ReceiveListBoxCourse and a Homework message reaches only
        /// ReceiveListBoxHomework.
        /// </summary>
        public MainViewModel(IDataService dataService)
        {
            NavigationService.RemoveBackEntry();

            Messenger.Default.Register<int>(this, MessageToken.AppBarAction, (action) => ReceiveAppbarMessage(action));
            Messenger.Default.Register<Course>(this, MessageToken.ListBoxAction, (action) => ReceiveListBoxCourse(action));
            Messenger.Default.Register<Homework>(this, MessageToken.ListBoxAction, (action) => ReceiveListBoxHomework(action));

            InitializeCommands();

            _dataService = dataService;


            // Matches the overview app bar to the initial SelectedPanoramaIndex of 0. The index
            // setter is not called here, because assigning 0 again would return early.
            CurrentAppBar = (BindableApplicationBar.BindableApplicationBar)App.Current.Resources["AppBarOverview"];
        }

        #region Messenger Methods

        /// <summary>
        /// Action codes: 0 opens the current class, 1 opens settings, 2 opens class management, 3
        /// opens homework management, and 4 opens the add-homework page in new mode. Unknown codes
        /// are ignored.
        /// </summary>
        private void ReceiveAppbarMessage(int action)
        {
            switch (action)
            {
                case 0:
                    if (currentdata != null)
                    {
                        App.PublicCourse = currentdata;
                        NavigationService.Navigate("ClassDetailsPage");
                    }
                    else
                        MessageBox.Show(Lang.FreeTimeMSG, Lang.Tip, MessageBoxButton.OK);
                    break;
                case 1:
                    NavigationService.Navigate("SettingsPage");
                    break;
                case 2:
                    NavigationService.Navigate("ManageClassesPage");
                    break;
                case 3:
                    NavigationService.Navigate("ManageHomeworkPage");
                    break;
                case 4:
                    // Clearing PublicHomework and editmode makes the add page start a new entry
                    // rather than edit one.
                    App.PublicHomework = null;
                    App.editmode = false;
                    NavigationService.Navigate("AddHomeworkPage");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A null course is ignored, so nothing navigates. Otherwise the course is stored in
        /// App.PublicCourse before navigating to the details page.
        /// </summary>
        private void ReceiveListBoxCourse(Course data)
        {
            if (data != null)
            {
                App.PublicCourse = null;
                App.PublicCourse = data;
                NavigationService.Navigate("ClassDetailsPage");
            }
        }

        /// <summary>
        /// Same pattern as ReceiveListBoxCourse, but it sets App.PublicHomework and opens
        /// HomeworkDetailsPage.
        /// </summary>
        private void ReceiveListBoxHomework(Homework data)
        {
            if (data != null)
            {
                App.PublicHomework = null;
                App.PublicHomework = data;
                NavigationService.Navigate("HomeworkDetailsPage");
            }
        }

        #endregion

        #region Process Methods

        /// <summary>
        /// Reads the term bounds from settings, or uses the SettingsHelper defaults. A day equal to
        /// termstart or termend counts as in term. Out of term, RemainWeek becomes an empty string,
        /// not the NoRemainWeek text.
        /// </summary>
        private void ProcWeek()
        {
            DateTime termstart = SettingsHelper.GetValueOrDefault("TermStart", SettingsHelper.TermStartSettingDefault);
            DateTime termend = SettingsHelper.GetValueOrDefault("TermEnd", SettingsHelper.TermEndSettingDefault);
            if (DateTime.Today < termstart || DateTime.Today > termend)
            {
                this.outofterm = true;
                this.CurrentWeek = Lang.CurrentWeekOut;
                this.RemainWeek = "";
                return;
            }
            this.outofterm = false;
            // Both counts come from DateTimeHelper using DateTime.Today. When remainweek is 0 or
            // negative, the else path shows Lang.RemainWeekLess instead of a number.
            int weeknum = DateTimeHelper.GetWeekNum(termstart, DateTime.Today);
            int remainweek = DateTimeHelper.GetRemainWeeksCount(DateTime.Today, termstart, termend);
            this.CurrentWeek = string.Format(Lang.CurrentWeek, weeknum);
            if (remainweek > 0)
            {
                this.RemainWeek = string.Format(Lang.RemainWeek, remainweek);
                return;
            }
            this.RemainWeek = Lang.RemainWeekLess;
        }

        /// <summary>
        /// Out of term, it resets every class field to its placeholder and returns without querying
        /// the data service. In term, the callback updates fields; if error is non-null, the
        /// previous values are kept with no message shown.
        /// </summary>
        private void ProcClasses()
        {
            if (outofterm)
            {
                currentdata = null;
                CurrentClass = Lang.NoCurrentClass;
                CurrentRemainTime = Lang.NoRemainClasses;
                CurrentProgress = 0;
                NextClass = Lang.NoNextClass;
                NextLocation = Lang.NoNextLocation;
                NextDuration = "-:- - -:-";
                ClassesTotal = Lang.ClassTotalNoClass;
                RemainClasses = Lang.NoRemainClasses;
                return;
            }
            _dataService.GetTodayClassesData(
                (item, error) =>
                {
                    if (error != null)
                    {
                        return;
                    }

                    // item.AllClasses must be non-null here, because its Count is read later for
                    // ClassesTotal.
                    TodayClasses = item.AllClasses;

                    if (item.Current != null)
                    {
                        currentdata = item.Current;
                        CurrentClass = item.Current.Name;
                        // Only TimeOfDay is used, so the date parts of StartTime, EndTime and Now
                        // do not affect the minutes. The minutes are measured from now to the
                        // current class's end.
                        CurrentRemainTime = string.Format(Lang.RemainTime, 
                            DateTimeHelper.GetDurationinMin(DateTime.Now.TimeOfDay, item.Current.EndTime.TimeOfDay).ToString()
                            );
                        CurrentDuration = DateTimeHelper.GetDurationinMin(item.Current.StartTime.TimeOfDay, item.Current.EndTime.TimeOfDay);
                        // Progress counts minutes from the class start to now, on the same scale
                        // as CurrentDuration.
                        CurrentProgress = DateTimeHelper.GetDurationinMin(item.Current.StartTime.TimeOfDay, DateTime.Now.TimeOfDay);
                    }
                    else
                    {
                        // Clearing currentdata here makes app bar action 0 show the free-time
                        // message instead of opening a stale course.
                        currentdata = null;
                        CurrentClass = Lang.NoCurrentClass;
                        CurrentRemainTime = "-:-";
                        CurrentProgress = 0;
                    }

                    if (item.Next != null)
                    {
                        NextClass = item.Next.Name;
                        NextLocation = item.Next.Location;
                        // Both times use the current culture's short time pattern, so 12- or
                        // 24-hour display follows the phone's settings.
                        NextDuration = item.Next.StartTime.ToString(System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern)
                                                + " - " + item.Next.EndTime.ToString(System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern);
                    }
                    else
                    {
                        NextClass = Lang.NoNextClass;
                        NextLocation = Lang.NoNextLocation;
                        NextDuration = "-:- - -:-";
                    }

                    ClassesTotal = string.Format(Lang.ClassTotal, item.AllClasses.Count);
                    RemainClasses = string.Format(Lang.RemainClasses, item.Remain);
                });
        }

        /// <summary>
        /// Not gated by outofterm, so homework still loads outside the term. On error the previous
        /// list stays.
        /// </summary>
        private void ProcHomework()
        {
            _dataService.GetTodayHomeworkData(
                (item, error) =>
                {
                    if (error != null)
                    {
                        return;
                    }

                    TodayHomework = item.AllHomework;
                });
        }

        #endregion

        #region Initialization

        /// <summary>
        /// LoadCMD has no CanExecute predicate, so it can run any number of times. Each run
        /// restarts the timer through Loaded.
        /// </summary>
        private void InitializeCommands()
        {
            LoadCMD =
                 new RelayCommand(
                     () =>
                     {
                         Loaded();
                     });
        }

        /// <summary>
        /// The order matters: ProcWeek must set outofterm before ProcClasses reads it. The timer is
        /// then rebuilt, and the shared App fields are cleared so later pages start from no
        /// selection.
        /// </summary>
        private void Loaded()
        {
            ProcWeek();
            ProcClasses();
            ProcHomework();

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerClock_Tick;
            }
            timer = new DispatcherTimer();
            // Hours, minutes and seconds, so the interval is one minute. This is the granularity
            // of the remaining-time and progress display.
            timer.Interval = new TimeSpan(0, 1, 0);
            timer.Tick += new EventHandler(TimerClock_Tick);
            timer.Start();
            
            App.editmode = false;
            App.PublicCourse = null;
            App.PublicHomework = null;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Refreshes only classes and homework; the week fields and outofterm stay as the last
        /// Loaded call set them.
        /// </summary>
        private void TimerClock_Tick(object sender, EventArgs e)
        {
            ProcClasses();
            ProcHomework();
        }

        #endregion
    }
}
