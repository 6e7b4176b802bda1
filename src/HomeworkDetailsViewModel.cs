/*
 * Shows one homework read from the shared App.PublicHomework and toggles whether it is completed.
 * LoadCMD copies course, status, formatted due date and content into bound properties, and labels
 * the button with the opposite action. MarkCMD flips the stored flag, saves the homework and
 * navigates back. Both commands read App.PublicHomework, so it must be set before either runs.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Threading;

namespace Metroclass
{
    public class HomeworkDetailsViewModel : ViewModelBase
    {
        public HomeworkDetailsViewModel()
        {
            MarkCMD = new RelayCommand(() => Mark());
            LoadCMD = new RelayCommand(() => Loaded());
        }
        public RelayCommand LoadCMD { get; private set; }
        public RelayCommand MarkCMD { get; private set; }

        /// <summary>
        /// Starts with the label that matches the default incomplete status, until Loaded replaces
        /// it.
        /// </summary>
        private string _buttoncontent = Res.Lang.ButtonContentCompleted;
        public string ButtonContent
        {
            get { return _buttoncontent; }
            set
            {
                if (_buttoncontent == value)
                    return;
                _buttoncontent = value;
                RaisePropertyChanged("ButtonContent");
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        private string _deadline;
        public string Deadline
        {
            get { return _deadline; }
            set
            {
                if (_deadline == value)
                    return;
                _deadline = value;
                RaisePropertyChanged("Deadline");
            }
        }

        private bool _completeStatus;
        public bool CompleteStatus
        {
            get { return _completeStatus; }
            set
            {
                if (_completeStatus == value)
                    return;
                _completeStatus = value;
                RaisePropertyChanged("CompleteStatus");
            }
        }

        private string _content;
        public string Content
        {
            get { return _content; }
            set
            {
                if (_content == value)
                    return;
                _content = value;
                RaisePropertyChanged("Content");
            }
        }

        private void Loaded()
        {
            Name = App.PublicHomework.Course;
            CompleteStatus = App.PublicHomework.IsCompleted;
            // Formats with the current thread culture's short date pattern, so en-US shows
            // month/day/year while other cultures order the parts differently.
            Deadline = App.PublicHomework.DueDate.ToString(Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern);
            Content = App.PublicHomework.Content;
            // The button offers the reverse of the current state, so a completed homework shows
            // the uncompleted label.
            if (App.PublicHomework.IsCompleted)
                ButtonContent = Res.Lang.ButtonContentUncompleted;
            else
                ButtonContent = Res.Lang.ButtonContentCompleted;

        }
        /// <summary>
        /// Works on the shared object directly rather than on this view model's CompleteStatus, so
        /// the page's bound values are not refreshed before navigating back.
        /// </summary>
        private void Mark()
        {
            App.PublicHomework.IsCompleted = !App.PublicHomework.IsCompleted;
            App.PublicHomework.Save();
            NavigationService.GoBack();
        }
    }
}
