/*
 * Page for adding a class; when it loads, it fills the RACName auto-complete suggestions with
 * course names from the Sterling database.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

using Telerik.Windows.Controls;

namespace Metroclass
{
    public partial class AddClassPage : PhoneApplicationPage
    {
        // Constructor
        public AddClassPage()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads every stored Course and keeps each name once, so a name used on several days
            // is suggested only once.
            RACName.SuggestionsSource = SterlingService.Current.Database.Query<Course, int>().Select(c => c.LazyValue.Value.Name).Distinct();
        }
    }
}
