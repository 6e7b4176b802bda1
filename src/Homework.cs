/*
 * A stored homework entry. It has observable properties for course, content, create and due dates
 * and a completion flag, and methods that write it through the Sterling database. Each setter
 * raises a change notification only when the value actually changes. Save, Delete and
 * MarkAsCompleted each flush the database right after the change and then call
 * TileHelper.UpdateTileCount, so the count is computed from stored data.
 */
using System;
using System.ComponentModel;

namespace Metroclass
{
    public class Homework : BaseModel, INotifyPropertyChanged
    {
        /// <summary>
        /// The course is kept as a plain string, not a link to a Course record.
        /// </summary>
        private string course;

        public string Course
        {
            get { return course; }
            set
            {
                if (value != course) {
                    course = value;
                    OnPropertyChanged("Course");
                }
            }
        }

        private string content;

        public string Content
        {
            get { return content; }
            set
            {
                if (value != content) {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        private DateTime createDate;

        public DateTime CreateDate
        {
            get { return createDate; }
            set
            {
                if (value != createDate) {
                    createDate = value;
                    OnPropertyChanged("CreateDate");
                }
            }
        }

        private DateTime dueDate;

        public DateTime DueDate
        {
            get { return dueDate; }
            set
            {
                if (value != dueDate) {
                    dueDate = value;
                    OnPropertyChanged("DueDate");
                }
            }
        }

        private bool isCompleted;

        public bool IsCompleted
        {
            get { return isCompleted; }
            set
            {
                if (value != isCompleted) {
                    isCompleted = value;
                    OnPropertyChanged("IsCompleted");
                }
            }
        }

        /// <summary>
        /// The base class's event, which the setters raise through OnPropertyChanged.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }

        /// <summary>
        /// Raises the same PropertyChanged event as the base class's OnPropertyChanged.
        /// </summary>
        private void NotifyPropertyChange(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Flushing straight after the save writes the change out before the tile count is
        /// recomputed.
        /// </summary>
        public void Save()
        {
            SterlingService.Current.Database.Save<Homework>(this);
            SterlingService.Current.Database.Flush();
            TileHelper.UpdateTileCount();
        }

        /// <summary>
        /// The instance itself is handed to Delete. Callers such as the homework list reload
        /// afterwards, because the objects they hold stay in memory.
        /// </summary>
        public void Delete()
        {
            SterlingService.Current.Database.Delete<Homework>(this);
            SterlingService.Current.Database.Flush();
            TileHelper.UpdateTileCount();
        }

        /// <summary>
        /// The flag is set before saving so the stored record includes it. If the item is already
        /// completed, no change event fires, but it is still saved and flushed.
        /// </summary>
        public void MarkAsCompleted()
        {
            IsCompleted = true;
            SterlingService.Current.Database.Save<Homework>(this);
            SterlingService.Current.Database.Flush();
            TileHelper.UpdateTileCount();
        }
    }
}
