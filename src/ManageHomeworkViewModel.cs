/*
 * The view model for the homework management page. It loads the homework for SelectedDate from
 * IDataService, toggles selection mode, deletes either the checked items or the whole listed day,
 * and opens AddHomeworkPage to add or edit. Selections arrive through the messenger. A collection
 * of checked Homework replaces CheckedItems, and a single Homework starts an edit by storing it in
 * App.PublicHomework with App.editmode set to true. After deletions the list is reloaded through
 * Loaded, which calls SelectDate.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Metroclass.Model;

namespace Metroclass
{
    public class ManageHomeworkViewModel : ViewModelBase
    {
        private readonly IDataService _dataService;

        /// <summary>
        /// Counts how many times selection mode is turned on. The tip shows on the 4th, 8th and so
        /// on, because the counter resets to 0 after it passes 3.
        /// </summary>
        private int enableselectionmodecount = 0;

        #region ( **** PROPERTIES **** )

        private bool _canRemove;
        /// <summary>
        /// Set to DateTime.Today when the view model is created. It does not change on its own if
        /// the view model lives past midnight.
        /// </summary>
        private DateTime _selectedDate = DateTime.Today;
        /// <summary>
        /// Replaced whole by messenger updates, not edited in place.
        /// </summary>
        private ObservableCollection<Homework> _checkedItems = new ObservableCollection<Homework>();
        private ObservableCollection<Homework> _allHomework = new ObservableCollection<Homework>();
        private bool _isSelectionMode;

        public RelayCommand LoadCMD { get; private set; }

        public RelayCommand AddCMD { get; private set; }

        public RelayCommand RemoveCMD { get; private set; }

        public RelayCommand SelectCMD { get; private set; }

        public RelayCommand ClearDayCMD { get; private set; }

        public RelayCommand SelectDateCMD { get; private set; }

        public bool CanRemove
        {
            get
            {
                return _canRemove;
            }
            set
            {
                if (_canRemove == value) {
                    return;
                }
                _canRemove = value;
                RaisePropertyChanged("CanRemove");
            }
        }

        public DateTime SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                if (_selectedDate == value) {
                    return;
                }
                _selectedDate = value;
                RaisePropertyChanged("SelectedDate");
            }
        }

        public ObservableCollection<Homework> CheckedItems
        {
            get
            {
                return _checkedItems;
            }
            set
            {
                if (_checkedItems == value) {
                    return;
                }
                _checkedItems = value;
                RaisePropertyChanged("CheckedItems");
            }
        }

        public ObservableCollection<Homework> AllHomework
        {
            get
            {
                return _allHomework;
            }
            set
            {
                if (_allHomework == value) {
                    return;
                }
                _allHomework = value;
                RaisePropertyChanged("AllHomework");
            }
        }

        public bool IsSelectionMode
        {
            get
            {
                return _isSelectionMode;
            }
            set
            {
                if (_isSelectionMode == value) {
                    return;
                }
                _isSelectionMode = value;
                RaisePropertyChanged("IsSelectionMode");
                // Makes controls bound to RemoveCMD re-check its predicate, which reads
                // IsSelectionMode.
                RemoveCMD.RaiseCanExecuteChanged();
            }
        }

        #endregion ( **** PROPERTIES **** )

        public ManageHomeworkViewModel(IDataService dataService)
        {
            _dataService = dataService;

            // Both registrations use the same token. The messenger delivers a checked-items
            // collection to the first handler and a single tapped Homework to the second.
            Messenger.Default.Register<ObservableCollection<Homework>>(this, MessageToken.ListBoxEditAction,
                action => ReceiveCheckedHomework(action));

            Messenger.Default.Register<Homework>(this, MessageToken.ListBoxEditAction,
                action => ReceiveListBoxHomework(action));

            InitializeCommands();
        }

        private void InitializeCommands()
        {
            LoadCMD = new RelayCommand(() => Loaded());
            AddCMD = new RelayCommand(() => Add());
            // Remove can run only while selection mode is on.
            RemoveCMD = new RelayCommand(() => Remove(), () => IsSelectionMode);
            SelectCMD = new RelayCommand(() => Select());
            ClearDayCMD = new RelayCommand(() => ClearDay());
            SelectDateCMD = new RelayCommand(() => SelectDate());
        }

        private void ReceiveCheckedHomework(ObservableCollection<Homework> data)
        {
            CheckedItems = data;
        }

        private void ReceiveListBoxHomework(Homework data)
        {
            if (data != null) {
                App.PublicHomework = null;
                App.PublicHomework = data;
                App.editmode = true;
                // Unlike Add, which clears PublicHomework and sets editmode to false, this passes
                // the tapped item with editmode set to true.
                NavigationService.Navigate("AddHomeworkPage");
            }
        }

        private void Loaded()
        {
            SelectDate();
        }

        private void Add()
        {
            App.PublicHomework = null;
            App.editmode = false;
            NavigationService.Navigate("AddHomeworkPage");
        }

        /// <summary>
        /// The list reloads whether or not anything was checked or the user confirmed. CheckedItems
        /// is not cleared here.
        /// </summary>
        private void Remove()
        {
            if (CheckedItems != null && CheckedItems.Count > 0) {
                var result = MessageBox.Show(Res.Lang.MHPRemoveMsg, Res.Lang.Remove, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK) {
                    foreach (var hw in CheckedItems) {
                        // Each Delete flushes and updates the tile count separately, so removing n
                        // items does n flushes.
                        hw.Delete();
                    }
                }
            }
            Loaded();
        }

        private void Select()
        {
            // Toggles selection mode. CanRemove is set before IsSelectionMode, so it already
            // matches when RemoveCMD's predicate is re-queried.
            if (!IsSelectionMode) {
                CanRemove = true;
                IsSelectionMode = true;
                enableselectionmodecount++;
                if (enableselectionmodecount > 3) {
                    MessageBox.Show(Res.Lang.MultiSelectionMsg, Res.Lang.Tip, MessageBoxButton.OK);
                    enableselectionmodecount = 0;
                }
            }
            else {
                CanRemove = false;
                IsSelectionMode = false;
            }
        }

        /// <summary>
        /// Only the homework currently loaded for SelectedDate is cleared. An empty list shows no
        /// prompt, and the reload happens only after OK.
        /// </summary>
        private void ClearDay()
        {
            if (AllHomework.Count > 0) {
                var result = MessageBox.Show(Res.Lang.MHPClearDayMsg, Res.Lang.ClearDay, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK) {
                    // Delete acts on the database, not on AllHomework, so this loop does not
                    // modify the collection it enumerates.
                    foreach (var hw in AllHomework) {
                        hw.Delete();
                    }
                    Loaded();
                }
            }
        }

        /// <summary>
        /// The data service calls back with the results. On an error the current list is left as it
        /// is; otherwise the collection reference is replaced, which raises AllHomework's change
        /// notification.
        /// </summary>
        private void SelectDate()
        {
            _dataService.GetHomeworkData(
                (item, error) => {
                    if (error != null) {
                        return;
                    }

                    AllHomework = item.AllHomework;
                }, SelectedDate);
        }
    }
}
