/*
 * View model for the class-management screen: it loads one course collection per weekday from
 * IDataService and lets the user add, edit, multi-select remove, or clear a day's courses.
 * SelectedPivotItem, mapped by ChangeDay, picks which day's collection ClearDay works on, and its
 * index also becomes App.selday when adding. Messenger delivers the checked courses and a tapped
 * course from the list view. Editing and adding hand state to AddClassPage through App.editmode,
 * App.PublicCourse and App.selday before navigating. After any deletion, Loaded runs again so the
 * seven day collections are replaced with fresh ones.
 */
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Metroclass.Model;
using Metroclass.Res;

namespace Metroclass
{
    public class ManageClassesViewModel : ViewModelBase
    {
        /// <summary>
        /// Injected source of per-day course data; Loaded uses it to fill the seven day properties.
        /// </summary>
        private readonly IDataService _dataService;

        public ManageClassesViewModel(IDataService dataService)
        {
            _dataService = dataService;
            // Both registrations share one token but differ in message type, so a collection of
            // Courses reaches ReceiveCheckedCourse and a single Course reaches
            // ReceiveListBoxCourse.
            Messenger.Default.Register<ObservableCollection<Course>>(this, MessageToken.ListBoxEditAction, action => ReceiveCheckedCourse(action));
            Messenger.Default.Register<Course>(this, MessageToken.ListBoxEditAction, action => ReceiveListBoxCourse(action));
            InitializeCommands();
        }

        #region Initialize Commands
        private void InitializeCommands()
        {
            LoadCMD = new RelayCommand(() => Loaded());
            AddCMD = new RelayCommand(() => Add());
            // Remove can run only in selection mode; the IsSelectionMode setter calls
            // RaiseCanExecuteChanged so bound controls update.
            RemoveCMD = new RelayCommand(() => Remove(), () => IsSelectionMode);
            SelectCMD = new RelayCommand(() => Select());
            ClearDayCMD = new RelayCommand(() => ClearDay());

        }


        public RelayCommand LoadCMD { get; private set; }
        public RelayCommand AddCMD { get; private set; }
        public RelayCommand RemoveCMD { get; private set; }
        public RelayCommand SelectCMD { get; private set; }
        public RelayCommand ClearDayCMD { get; private set; }
        #endregion

        #region Commands
        /// <summary>
        /// Clears the edit state that ReceiveListBoxCourse sets, then requests all seven days.
        /// </summary>
        private void Loaded()
        {
            App.editmode = false;
            App.PublicCourse = null;

            // Each callback handles one day; on error it returns early, so that day keeps its
            // previous collection (null before the first successful load).
            _dataService.GetClassesData((item, error) =>
            {
                if (error != null)
                {
                    return;
                }
                MonClasses = item.Classes;
            }, Days.Monday);

            _dataService.GetClassesData((item, error) =>
            {
                if (error != null)
                {
                    return;
                }
                TueClasses = item.Classes;
            }, Days.Tuesday);

            _dataService.GetClassesData((item, error) =>
            {
                if (error != null)
                {
                    return;
                }
                WedClasses = item.Classes;
            }, Days.Wednesday);

            _dataService.GetClassesData((item, error) =>
            {
                if (error != null)
                {
                    return;
                }
                ThrClasses = item.Classes;
            }, Days.Thursday);

            _dataService.GetClassesData((item, error) =>
            {
                if (error != null)
                {
                    return;
                }
                FriClasses = item.Classes;
            }, Days.Friday);

            _dataService.GetClassesData((item, error) =>
            {
                if (error != null)
                {
                    return;
                }
                SatClasses = item.Classes;
            }, Days.Saturday);

            _dataService.GetClassesData((item, error) =>
            {
                if (error != null)
                {
                    return;
                }
                SunClasses = item.Classes;
            }, Days.Sunday);

        }

        /// <summary>
        /// A tapped course is stored in App.PublicCourse with editmode on, so the add page is
        /// opened to edit that course rather than create one.
        /// </summary>
        private void ReceiveListBoxCourse(Course data)
        {
            if (data != null)
            {
                App.PublicCourse = null;
                App.PublicCourse = data;
                App.editmode = true;
                NavigationService.Navigate("AddClassPage");
            }
        }

        /// <summary>
        /// Replaces the whole checked list with the sent collection; Remove reads this list.
        /// </summary>
        private void ReceiveCheckedCourse(ObservableCollection<Course> data)
        {
            CheckedItems = data;
        }

        private void Add()
        {
            // Passes the pivot index as the target day, using the ChangeDay mapping where 0 is
            // Monday and 6 is Sunday.
            App.selday = _selectedpivotitem;
            App.editmode = false;
            NavigationService.Navigate("AddClassPage");
        }

        private void Remove()
        {
            // Asks for confirmation only when at least one course is checked; a null or empty list
            // skips the dialog.
            if (_checkedItems!= null && _checkedItems.Count > 0 && MessageBox.Show(Lang.MCPRemoveMsg, Lang.Remove, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                foreach (var itm in _checkedItems)
                {
                    itm.Delete();
                }
            }
            // Reload runs whether the user confirmed or cancelled.
            Loaded();
        }


        /// <summary>
        /// Counts how often selection mode has been turned on, used to show a tip now and then.
        /// </summary>
        private int enableselectionmodecount;

        private void Select()
        {
            if (IsSelectionMode)
            {
                CanRemove = false;
                IsSelectionMode = false;
            }
            else
            {
                CanRemove = true;
                IsSelectionMode = true;
                enableselectionmodecount++;

                // The count rises on each enable, so the fourth enable (count 4) shows the tip and
                // resets to 0, and the cycle starts again.
                if (enableselectionmodecount > 3)
                {
                    MessageBox.Show(Lang.MultiSelectionMsg, Lang.Tip, MessageBoxButton.OK);
                    enableselectionmodecount = 0;
                }
            }
        }

        private void ClearDay()
        {
            // Runs first so ClassesItems points to the collection for the current pivot; Loaded
            // replaces the day collections, so an earlier mapping could point to an outdated one.
            ChangeDay();
            // An empty or not yet loaded day shows no dialog and deletes nothing.
            if (ClassesItems != null && ClassesItems.Count > 0 &&
                MessageBox.Show(Lang.MCPClearDayMsg, Lang.ClearDay, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                foreach (var itm in ClassesItems)
                {
                    itm.Delete();
                }
                // Reload happens only after a confirmed clear, unlike Remove.
                Loaded();
            }
        }

        #endregion

        #region Observable
        private bool _isSelectionMode;

        /// <summary>
        /// Bound to the view's selection state; changing it refreshes RemoveCMD's ability to run.
        /// </summary>
        public bool IsSelectionMode
        {
            get { return _isSelectionMode; }
            set
            {
                if (_isSelectionMode != value)
                {
                    _isSelectionMode = value;
                    RaisePropertyChanged("IsSelectionMode");
                    RemoveCMD.RaiseCanExecuteChanged();
                }
            }
        }

        private bool _canRemove;

        public bool CanRemove
        {
            get { return _canRemove; }
            set
            {
                if (_canRemove != value)
                {
                    _canRemove = value;
                    RaisePropertyChanged("CanRemove");
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection, so Remove works before any checked-items message arrives.
        /// </summary>
        private ObservableCollection<Course> _checkedItems = new ObservableCollection<Course>();
        public ObservableCollection<Course> CheckedItems
        {
            get { return _checkedItems; }
            set
            {
                if (_checkedItems != value)
                {
                    _checkedItems = value;
                    RaisePropertyChanged("CheckedItems");
                }
            }
        }

        private ObservableCollection<Course> _monClasses;

        /// <summary>
        /// Each day property is replaced as a whole by Loaded; a change is raised only when a
        /// different collection instance is assigned.
        /// </summary>
        public ObservableCollection<Course> MonClasses
        {
            get { return _monClasses; }
            set
            {
                if (_monClasses != value)
                {
                    _monClasses = value;
                    RaisePropertyChanged("MonClasses");
                }
            }
        }

        private ObservableCollection<Course> _tueClasses;

        public ObservableCollection<Course> TueClasses
        {
            get { return _tueClasses; }
            set
            {
                if (_tueClasses != value)
                {
                    _tueClasses = value;
                    RaisePropertyChanged("TueClasses");
                }
            }
        }

        private ObservableCollection<Course> _wedClasses;

        public ObservableCollection<Course> WedClasses
        {
            get { return _wedClasses; }
            set
            {
                if (_wedClasses != value)
                {
                    _wedClasses = value;
                    RaisePropertyChanged("WedClasses");
                }
            }
        }

        private ObservableCollection<Course> _thrClasses;

        public ObservableCollection<Course> ThrClasses
        {
            get { return _thrClasses; }
            set
            {
                if (_thrClasses != value)
                {
                    _thrClasses = value;
                    RaisePropertyChanged("ThrClasses");
                }
            }
        }

        private ObservableCollection<Course> _friClasses;

        public ObservableCollection<Course> FriClasses
        {
            get { return _friClasses; }
            set
            {
                if (_friClasses != value)
                {
                    _friClasses = value;
                    RaisePropertyChanged("FriClasses");
                }
            }
        }

        private ObservableCollection<Course> _satClasses;

        public ObservableCollection<Course> SatClasses
        {
            get { return _satClasses; }
            set
            {
                if (_satClasses != value)
                {
                    _satClasses = value;
                    RaisePropertyChanged("SatClasses");
                }
            }
        }

        private ObservableCollection<Course> _sunClasses;

        public ObservableCollection<Course> SunClasses
        {
            get { return _sunClasses; }
            set
            {
                if (_sunClasses != value)
                {
                    _sunClasses = value;
                    RaisePropertyChanged("SunClasses");
                }
            }
        }

        #endregion

        #region Change DataContext

        private int _selectedpivotitem;
        /// <summary>
        /// Setting a different index also re-runs ChangeDay so ClassesItems follows the visible
        /// pivot page.
        /// </summary>
        public int SelectedPivotItem
        {
            get
            {
                return _selectedpivotitem;
            }
            set
            {
                if (value != _selectedpivotitem)
                {
                    _selectedpivotitem = value;
                    RaisePropertyChanged("SelectedPivotItem");
                    ChangeDay();
                }
            }
        }
        /// <summary>
        /// Points to one of the seven day collections instead of holding its own copy; ClearDay
        /// deletes its items.
        /// </summary>
        private ObservableCollection<Course> ClassesItems;
        public void ChangeDay()
        {
            // An index outside 0 to 6 matches no case, so ClassesItems keeps its previous value.
            switch (_selectedpivotitem)
            {
                case 0:
                    ClassesItems = MonClasses;
                    break;
                case 1:
                    ClassesItems = TueClasses;
                    break;
                case 2:
                    ClassesItems = WedClasses;
                    break;
                case 3:
                    ClassesItems = ThrClasses;
                    break;
                case 4:
                    ClassesItems = FriClasses;
                    break;
                case 5:
                    ClassesItems = SatClasses;
                    break;
                case 6:
                    ClassesItems = SunClasses;
                    break;
            }
        }
        #endregion
    }
}
