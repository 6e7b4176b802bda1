/*
 * Drives the page for adding or editing one class. LoadCMD fills the bound properties either from
 * App.PublicCourse (when App.editmode is set) or with blank defaults, and SaveCMD validates them
 * and writes a Course through Sterling. Both commands read shared App state, so App.editmode,
 * App.PublicCourse or App.selday must be set before the page loads. Save checks the name, then the
 * time order, then start and end clashes against stored courses on the same day. Only after a
 * successful save does it navigate back and clear App.editmode and App.PublicCourse. A failed
 * check shows a message and leaves that shared state as it was, so the user can correct the entry
 * and try again.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Wintellect.Sterling;
using System.Linq;
using System.Windows;
using System.Threading;

namespace Metroclass
{
    public class AddClassViewModel : ViewModelBase
    {
        public int selday { get; set; }

        /// <summary>
        /// Both commands only forward to the public methods, so Loaded and Save can also be called
        /// directly with the same effect.
        /// </summary>
        public AddClassViewModel()
        {
            LoadCMD = new RelayCommand(() => Loaded());
            SaveCMD = new RelayCommand(() => Save());
        }

        private string _header;
        private string _course;
        private string _location;
        private System.DateTime _starttime;
        private System.DateTime _endtime;
        private string _teacher;
        private string _notes;
        private string _buttoncontent;

        /// <summary>
        /// Every bound property is assigned on each call, so reopening the page replaces whatever
        /// was typed before. The header names the day: the edited course's Day in edit mode,
        /// App.selday otherwise.
        /// </summary>
        public void Loaded()
        {
            if (App.editmode)
            {
                Header = DateTimeHelper.GetDayString(App.PublicCourse.Day);
                Course = App.PublicCourse.Name;
                Location = App.PublicCourse.Location;
                // Only the time of day matters for later clash checks; the date part is ignored.
                StartTime = App.PublicCourse.StartTime;
                EndTime = App.PublicCourse.EndTime;
                Notes = App.PublicCourse.Notes;
                Teacher = App.PublicCourse.Teacher;
                ButtonContent = Res.Lang.ButtonSave;
            }
            else
            {
                Header = DateTimeHelper.GetDayString(App.selday);
                Course = "";
                Location = "";
                // The defaults give a one-hour slot starting now. Opened at 09:30, the page shows
                // 09:30 to 10:30, which already passes the start-before-end check in Save.
                StartTime = System.DateTime.Now;
                EndTime = System.DateTime.Now.AddHours(1);
                Notes = "";
                Teacher = "";
                ButtonContent = Res.Lang.ButtonAdd;
            }
        }

        /// <summary>
        /// Bound to SaveCMD. Checks a name is given and the start is before the end, then rejects a
        /// class whose start or end time of day is under a minute from another's on the same day.
        /// </summary>
        public void Save()
        {
            // The name check runs first, so a nameless class with bad times reports only the name
            // error. A name made only of spaces is neither empty nor null, so it passes.
            if (_course == "" || _course == null)
            {
                MessageBox.Show(Res.Lang.ClassNameError, Res.Lang.Error, MessageBoxButton.OK);
            }
            else if (_starttime >= _endtime)
            {
                // Equal start and end values are rejected as well. The comparison uses the full
                // DateTime values, date part included.
                MessageBox.Show(Res.Lang.ClassTimeError, Res.Lang.Error, MessageBoxButton.OK);
            }
            else
            {
                if (App.editmode == false)
                {
                    // The new course is built before the clash checks but saved only if both pass.
                    // Its Day comes from App.selday, the day the page was opened for.
                    var NewCourse = new Course();
                    NewCourse.Name = _course;
                    NewCourse.Location = _location;
                    NewCourse.StartTime = _starttime;
                    NewCourse.EndTime = _endtime;
                    NewCourse.Notes = _notes;
                    NewCourse.Day = App.selday;
                    NewCourse.Teacher = _teacher;

                    // Only the same start time of day counts as a clash, whatever the date;
                    // overlapping classes with different start and end times are still accepted.
                    var SameStart =
                   from c in SterlingService.Current.Database.Query<Course, int>()
                   where (c.LazyValue.Value.Day == App.selday) && (DateTimeHelper.GetDurationinMin(c.LazyValue.Value.StartTime, _starttime) == 0)
                   orderby c.LazyValue.Value.StartTime
                   select c;

                    // Any stored course matching both the day and the start-time test blocks the
                    // add. The message shows the start in the current culture's short time
                    // pattern, for example "9:30 AM" under en-US.
                    if (SameStart.Count() > 0)
                    {
                        MessageBox.Show(string.Format(Res.Lang.ClassExisted,
                            _starttime.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern)),
                            Res.Lang.Error, MessageBoxButton.OK);
                        // Returning here skips the reset at the end of Save, so App.editmode and
                        // App.PublicCourse keep their values for the next attempt.
                        return;
                    }

                    // Same rule for end times; a class may not end at the time of day another on
                    // that day ends.
                    var SameEnd =
                   from c in SterlingService.Current.Database.Query<Course, int>()
                   where (c.LazyValue.Value.Day == App.selday) && (DateTimeHelper.GetDurationinMin(c.LazyValue.Value.EndTime, _endtime) == 0)
                   orderby c.LazyValue.Value.StartTime
                   select c;

                    // The end-time check runs only after the start check has passed, so a class
                    // clashing on both times reports only the start clash.
                    if (SameEnd.Count() > 0)
                    {
                        MessageBox.Show(string.Format(Res.Lang.ClassExistedEnd,
                            _endtime.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern)),
                            Res.Lang.Error, MessageBoxButton.OK);
                        return;
                    }
                    // The course is saved before navigating back, and only after both clash
                    // queries found nothing.
                    NewCourse.Save();
                    NavigationService.GoBack();
                }
                else
                {
                    // In edit mode the clash queries use the stored course's Day, which Save never
                    // changes. They also include the edited course itself, because it is already
                    // in the table.
                    var SameStart =
                    from c in SterlingService.Current.Database.Query<Course, int>()
                    where (c.LazyValue.Value.Day == App.PublicCourse.Day) && (DateTimeHelper.GetDurationinMin(c.LazyValue.Value.StartTime, _starttime) == 0)
                    orderby c.LazyValue.Value.StartTime
                    select c;

                    // Every match is compared, so a second course with the same start time is
                    // reported even when the course being edited sorts first.
                    if (SameStart.Count() > 0)
                    {
                        // Ids are compared here. If the start time is left unchanged, the only
                        // match is the edited course's own record, Any finds no other Id, and the
                        // save goes ahead.
                        if(SameStart.Any(c => c.LazyValue.Value.Id != App.PublicCourse.Id))
                        {
                            MessageBox.Show(string.Format(Res.Lang.ClassExisted,
                                _starttime.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern)),
                                Res.Lang.Error, MessageBoxButton.OK);
                            return;
                        }
                    }

                    var SameEnd =
                    from c in SterlingService.Current.Database.Query<Course, int>()
                    where (c.LazyValue.Value.Day == App.PublicCourse.Day) && (DateTimeHelper.GetDurationinMin(c.LazyValue.Value.EndTime, _endtime) == 0)
                    orderby c.LazyValue.Value.StartTime
                    select c;

                    if (SameEnd.Count() > 0)
                    {
                        // The same exclusion applies to the end time: a match counts only when its
                        // Id differs from App.PublicCourse.Id.
                        if (SameEnd.Any(c => c.LazyValue.Value.Id != App.PublicCourse.Id))
                        {
                            MessageBox.Show(string.Format(Res.Lang.ClassExistedEnd,
                                _endtime.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern)),
                                Res.Lang.Error, MessageBoxButton.OK);
                            return;
                        }
                    }

                    // The shared course is changed only once the clash checks pass, so a rejected
                    // edit leaves App.PublicCourse as stored.
                    App.PublicCourse.Name = _course;
                    // Day is never reassigned here, so an edited class always stays on its
                    // original day.
                    App.PublicCourse.Location = _location;
                    App.PublicCourse.StartTime = _starttime;
                    App.PublicCourse.EndTime = _endtime;
                    App.PublicCourse.Notes = _notes;
                    App.PublicCourse.Teacher = _teacher;
                    App.PublicCourse.Save();
                    NavigationService.GoBack();
                }
                // Reached only after a successful save in either mode. Resetting here makes the
                // next Loaded run in add mode unless App.editmode and App.PublicCourse are set
                // again.
                App.editmode = false;
                App.PublicCourse = null;
            }
        }

        #region Properties
        public RelayCommand LoadCMD { get; private set; }
        public RelayCommand SaveCMD { get; private set; }
        /// <summary>
        /// Each property setter stores the value and raises PropertyChanged only when the value
        /// differs, so assigning the same text or time again sends no notification to the view.
        /// </summary>
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                if (value != _header)
                {
                    _header = value;

                    RaisePropertyChanged("Header");
                }
            }
        }
        public string Course
        {
            get
            {
                return _course;
            }
            set
            {
                if (value != _course)
                {
                    _course = value;

                    RaisePropertyChanged("Course");
                }
            }
        }
        public string Location
        {
            get
            {
                return _location;
            }
            set
            {
                if (value != _location)
                {
                    _location = value;

                    RaisePropertyChanged("Location");
                }
            }
        }
        /// <summary>
        /// DateTime inequality compares ticks, so a value with the same time of day but a different
        /// date still counts as a change and notifies.
        /// </summary>
        public System.DateTime StartTime
        {
            get
            {
                return _starttime;
            }
            set
            {
                if (value != _starttime)
                {
                    _starttime = value;

                    RaisePropertyChanged("StartTime");
                }
            }
        }
        public System.DateTime EndTime
        {
            get
            {
                return _endtime;
            }
            set
            {
                if (value != _endtime)
                {
                    _endtime = value;

                    RaisePropertyChanged("EndTime");
                }
            }
        }
        public string Teacher
        {
            get
            {
                return _teacher;
            }
            set
            {
                if (value != _teacher)
                {
                    _teacher = value;

                    RaisePropertyChanged("Teacher");
                }
            }
        }
        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                if (value != _notes)
                {
                    _notes = value;

                    RaisePropertyChanged("Notes");
                }
            }
        }
        public string ButtonContent
        {
            get
            {
                return _buttoncontent;
            }
            set
            {
                if (value != _buttoncontent)
                {
                    _buttoncontent = value;

                    RaisePropertyChanged("ButtonContent");
                }
            }
        }
        #endregion
    }
}
