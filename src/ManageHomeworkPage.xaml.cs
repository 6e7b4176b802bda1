/*
 * Homework management page that turns list box events into MvvmLight messages under the
 * ListBoxEditAction token: a tap sends one Homework, and a checked-state change sends all checked
 * items.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;

namespace Metroclass
{
    public partial class ManageHomeworkPage : PhoneApplicationPage
    {
        public ManageHomeworkPage()
        {
            InitializeComponent();
        }

        private void RadDataBoundListBox_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            Homework hw = (e.Item as FrameworkElement).DataContext as Homework;
            Messenger.Default.Send<Homework>(hw, MessageToken.ListBoxEditAction);
        }

        private void RadDataBoundListBox_ItemCheckedStateChanged(object sender, ItemCheckedStateChangedEventArgs e)
        {
            RadDataBoundListBox bl = sender as RadDataBoundListBox;
            // A new collection is built on every change, so receivers get a snapshot of all
            // checked items, empty when none are checked.
            var hws = new ObservableCollection<Homework>();
            foreach (var item in bl.CheckedItems)
            {
                hws.Add(item as Homework);
            }

            Messenger.Default.Send<ObservableCollection<Homework>>(hws, MessageToken.ListBoxEditAction);
        }
    }
}
