/*
 * Code-behind for the class-management page. It relays list box events to view models through the
 * messenger and holds the pivot still while multi-selection is on. Entering check mode turns off
 * interaction effects and starts blocking PivotDay; leaving it reverses both. Each change in
 * checked state sends the full set of checked Course items, and a tap sends the tapped Course,
 * both under the ListBoxEditAction token.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Metroclass.ViewModel;
using Microsoft.Phone.Controls;
using Telerik.Windows.Controls;

namespace Metroclass
{
    public partial class ManageClassesPage : PhoneApplicationPage
    {
        private PivotBlocker pivotBlocker;

        public ManageClassesPage()
        {
            InitializeComponent();
            pivotBlocker = new PivotBlocker();
            InteractionEffectManager.SetIsInteractionEnabled(this, true);
        }

        private void DBList_IsCheckModeActiveChanged(object sender, IsCheckModeActiveChangedEventArgs e)
        {
            var dblist = sender as RadDataBoundListBox;
            if (dblist.IsCheckModeActive) {
                InteractionEffectManager.SetIsInteractionEnabled(this, false);
                // End is called before Start, so turning check mode on always begins from a
                // stopped blocker.
                pivotBlocker.End();
                pivotBlocker.Start(PivotDay);
            }
            else {
                pivotBlocker.End();
                InteractionEffectManager.SetIsInteractionEnabled(this, true);
            }
        }

        private void RadDataBoundListBox_ItemCheckedStateChanged(object sender, ItemCheckedStateChangedEventArgs e)
        {
            var dblist = sender as RadDataBoundListBox;
            // A new collection is built on every change, so a receiver whose setter compares
            // references always sees a new value. Items that are not Course become null entries
            // through the as cast.
            var checkedItems = new ObservableCollection<Course>();
            foreach (object checkedItem in dblist.CheckedItems) {
                checkedItems.Add(checkedItem as Course);
            }
            Messenger.Default.Send(checkedItems, MessageToken.ListBoxEditAction);
        }

        private void RadDataBoundListBox_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            // A single Course is sent under the same token as the collection. The messenger routes
            // by message type, so only receivers registered for Course get it.
            var item = (e.Item as RadDataBoundListBoxItem).DataContext as Course;
            Messenger.Default.Send(item, MessageToken.ListBoxEditAction);
        }
    }
}
