/*
 * Turns item taps on the main page's lists into messages, sending each tapped item's data context
 * through the MVVM Light default messenger.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace Metroclass
{
    public partial class MainPage : PhoneApplicationPage
    {
        // 构造函数
        public MainPage()
        {
            InitializeComponent();
        }

        private void DBLClasses_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            // The as cast yields null when the context is not a Course, and that null is still
            // sent.
            Course course = (e.Item as FrameworkElement).DataContext as Course;
            Messenger.Default.Send<Course>(course, MessageToken.ListBoxAction);
        }

        private void DBLHomework_ItemTap(object sender, ListBoxItemTapEventArgs e)
        {
            Homework homework = (e.Item as FrameworkElement).DataContext as Homework;
            // Shares the ListBoxAction token with class taps; the messenger also matches on the
            // message type, so Homework and Course recipients stay apart.
            Messenger.Default.Send<Homework>(homework, MessageToken.ListBoxAction);
        }
    }
}
