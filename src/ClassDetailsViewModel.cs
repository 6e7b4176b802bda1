/*
 * Shows the course held in App.PublicCourse as bindable text for a details page. The constructor
 * reads nothing. Only when LoadCMD runs, typically bound to the page's load, are the name,
 * location, teacher and notes copied in, and the start and end times formatted as text. Each
 * setter ignores a value equal to the current one and otherwise raises PropertyChanged with the
 * property's name, so bindings refresh only on real changes. Because everything comes from the
 * shared static field, that field must point at the right course before the command runs.
 */
using System.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Metroclass
{
    public class ClassDetailsViewModel : ViewModelBase
    {
        #region ( **** PROPERTIES **** )

        private string _name;
        private string _location;
        private string _startTime;
        private string _endTime;
        private string _teacher;
        private string _notes;

        public RelayCommand LoadCMD { get; private set; }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value) {
                    return;
                }
                _name = value;
                RaisePropertyChanged("Name");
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
                if (_location == value) {
                    return;
                }
                _location = value;
                RaisePropertyChanged("Location");
            }
        }

        public string StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                if (_startTime == value) {
                    return;
                }
                _startTime = value;
                RaisePropertyChanged("StartTime");
            }
        }

        public string EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                if (_endTime == value) {
                    return;
                }
                _endTime = value;
                RaisePropertyChanged("EndTime");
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
                if (_teacher == value) {
                    return;
                }
                _teacher = value;
                RaisePropertyChanged("Teacher");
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
                if (_notes == value) {
                    return;
                }
                _notes = value;
                RaisePropertyChanged("Notes");
            }
        }

        #endregion ( **** PROPERTIES **** )

        public ClassDetailsViewModel()
        {
            // Loading is deferred to this command instead of the constructor, so a reused view
            // model re-reads App.PublicCourse each time the command runs.
            LoadCMD = new RelayCommand(() => Loaded());
        }

        /// <summary>
        /// Overwrites all six properties on every call. If App.PublicCourse is null, the first line
        /// throws a NullReferenceException.
        /// </summary>
        private void Loaded()
        {
            Name = App.PublicCourse.Name;
            Location = App.PublicCourse.Location;
            // Only the time of day is kept, in the current culture's short pattern. For example,
            // with the en-US pattern "h:mm tt", 09:05 becomes "9:05 AM".
            StartTime = App.PublicCourse.StartTime.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern);
            EndTime = App.PublicCourse.EndTime.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern);
            Teacher = App.PublicCourse.Teacher;
            Notes = App.PublicCourse.Notes;
        }
    }
}
