/*
 * Course model for a timetable entry with name, day, start and end times, location, teacher and
 * notes, each setter raising PropertyChanged only when the new value differs. Save and Delete
 * write the course to, or remove it from, the Sterling database and then call Flush on it.
 */
using System;
using System.ComponentModel;

namespace Metroclass
{
    public class Course:BaseModel, INotifyPropertyChanged
    {
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set 
            {
                // Strings compare by value here, so assigning an equal string, or null over null,
                // raises no event.
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private int day;
        /// <summary>
        /// Day is kept as a plain int, and the setter does no range check, so any value is stored.
        /// </summary>
        public int Day
        {
            get
            {
                return day;
            }
            set
            {
                if (value != day)
                {
                    day = value;
                    OnPropertyChanged("Day");
                }
            }
        }

        private DateTime startTime;
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                // DateTime equality compares ticks, so assigning the same time raises no StartTime
                // event.
                if (value != startTime)
                {
                    startTime = value;
                    OnPropertyChanged("StartTime");
                }
            }
        }

        private DateTime endTime;
        public DateTime EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                if (value != endTime)
                {
                    endTime = value;
                    OnPropertyChanged("EndTime");
                }
            }
        }

        private string location;
        public string Location
        {
            get
            {
                return location;
            }
            set
            {
                if (value != location)
                {
                    location = value;
                    OnPropertyChanged("Location");
                }
            }
        }

        private string teacher;
        public string Teacher
        {
            get
            {
                return teacher;
            }
            set
            {
                if (value != teacher)
                {
                    teacher = value;
                    OnPropertyChanged("Teacher");
                }
            }
        }

        private string notes;
        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                if (value != notes)
                {
                    notes = value;
                    OnPropertyChanged("Notes");
                }
            }
        }

        /// <summary>
        /// Flush follows Save, so the write is pushed to storage before the method returns rather
        /// than left pending in the database.
        /// </summary>
        public void Save()
        {
            SterlingService.Current.Database.Save<Course>(this);
            SterlingService.Current.Database.Flush();
        }

        /// <summary>
        /// Delete also flushes at once, the same way Save does.
        /// </summary>
        public void Delete()
        {
            SterlingService.Current.Database.Delete<Course>(this);
            SterlingService.Current.Database.Flush();
        }
    }
}
