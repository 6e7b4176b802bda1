/*
 * Page for adding homework, whose loaded handler fills the RACC control's suggestions with course
 * names read from the Sterling database.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using Metroclass.Res;
using Telerik.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Metroclass
{
    public partial class AddHomeworkPage : PhoneApplicationPage
    {
        public AddHomeworkPage()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Each course's name comes through its LazyValue, and Distinct means two courses with
            // the same name give one suggestion.
            RACC.SuggestionsSource = SterlingService.Current.Database.
               Query<Course, int>().Select(c => c.LazyValue.Value.Name).Distinct();
        }
    }
}
