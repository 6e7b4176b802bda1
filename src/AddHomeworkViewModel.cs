/*
 * Backs the add/edit homework page. The shared App.editmode flag and App.PublicHomework decide
 * which mode it runs in. LoadCMD fills the bound properties either from the shared homework or
 * with blank defaults, and the bindings then edit the backing fields. SaveCMD either stores a new
 * Homework or writes the fields back into the shared one. Save then clears both shared values and
 * navigates back, so the next visit starts in add mode unless they are set again.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using Microsoft.Phone.Controls;

namespace Metroclass
{
    public class AddHomeworkViewModel : ViewModelBase
    {
        public AddHomeworkViewModel()
        {
            LoadCMD = new RelayCommand(() => Loaded());
            SaveCMD = new RelayCommand(() => Save());
        }

        /// <summary>
        /// Must run before Save in edit mode, because Save copies from the backing fields that this
        /// method fills. In edit mode it reads App.PublicHomework, which must then be non-null.
        /// </summary>
        private void Loaded()
        {
            if (App.editmode)
            {
                this.Header = Res.Lang.AHVMHeaderEdit;
                this.ButtonContent = Res.Lang.ButtonSave;
                this.Course = App.PublicHomework.Course;
                this.Content = App.PublicHomework.Content;
                this.Deadline = App.PublicHomework.DueDate;
                this.CompleteState = App.PublicHomework.IsCompleted;
                // In edit mode the date title shows when the homework was created, not today's
                // date.
                this.DayTitle = App.PublicHomework.CreateDate.ToShortDateString();
                return;
            }
            this.Header = Res.Lang.AHVMHeaderAdd;
            this.ButtonContent = Res.Lang.ButtonAdd;
            this.Course = "";
            this.Content = "";
            // Add mode proposes a deadline of midnight at the start of tomorrow: Today drops the
            // time of day and AddDays(1) moves one day on, whatever hour the page opens.
            this.Deadline = DateTime.Today.AddDays(1);
            this.CompleteState = false;
            this.DayTitle = DateTime.Today.ToShortDateString();
        }
        /// <summary>
        /// Reads the private fields rather than the properties, so it saves whatever the bindings
        /// last pushed or Loaded set.
        /// </summary>
        private void Save()
        {
            if (!App.editmode)
            {
                // Only a new homework gets CreateDate, set to today; the edit branch below keeps
                // the stored creation date.
                new Homework()
                {
                    Course = this._course,
                    Content = this._content,
                    DueDate = this._deadline,
                    CreateDate = DateTime.Today,
                    IsCompleted = _completestate
                }.Save();
            }
            else
            {
                App.PublicHomework.Course = this._course;
                App.PublicHomework.Content = this._content;
                App.PublicHomework.DueDate = this._deadline;
                App.PublicHomework.IsCompleted = this._completestate;
                App.PublicHomework.Save();
            }
            // Clearing the shared state after either branch means a later open of this page falls
            // back to add mode.
            App.PublicHomework = null;
            App.editmode = false;
            NavigationService.GoBack();
        }

        public RelayCommand LoadCMD { get; private set; }

        public RelayCommand SaveCMD { get; private set; }

        private string _header;
        /// <summary>
        /// Each setter raises PropertyChanged only when the value actually changes, so assigning an
        /// equal value from Loaded triggers no binding refresh.
        /// </summary>
        public string Header
        {
            get { return _header; }
            set
            {
                if (value != _header)
                {
                    _header = value;
                    RaisePropertyChanged("Header");
                }
            }
        }
        private string _buttoncontent;
        public string ButtonContent
        {
            get { return _buttoncontent; }
            set
            {
                if (value != _buttoncontent)
                {
                    _buttoncontent = value;
                    RaisePropertyChanged("ButtonContent");
                }
            }
        }

        private string _daytitle;
        public string DayTitle
        {
            get { return _daytitle; }
            set
            {
                if (value != _daytitle)
                {
                    _daytitle = value;
                    RaisePropertyChanged("DayTitle");
                }
            }
        }

        private string _course;
        public string Course
        {
            get { return _course; }
            set
            {
                if (value != _course)
                {
                    _course = value;
                    RaisePropertyChanged("Course");
                }
            }
        }

        private string _content;
        public string Content
        {
            get { return _content; }
            set
            {
                if (value != _content)
                {
                    _content = value;
                    RaisePropertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// Initialized to the same value Loaded uses in add mode, so a binding read before LoadCMD
        /// runs already sees tomorrow.
        /// </summary>
        private DateTime _deadline = DateTime.Today.AddDays(1);
        public DateTime Deadline
        {
            get { return _deadline; }
            set
            {
                if (value != _deadline)
                {
                    _deadline = value;
                    RaisePropertyChanged("Deadline");
                }
            }
        }

        private bool _completestate;
        public bool CompleteState
        {
            get { return _completestate; }
            set
            {
                if (value != _completestate)
                {
                    _completestate = value;
                    RaisePropertyChanged("CompleteState");
                }
            }
        }
    }
}
