/*
 * Page shown on first run; when it loads it removes two entries from the navigation back stack.
 */
using System.Windows;
using System.Windows.Navigation;

namespace Metroclass
{
    public partial class FirstRunPage
    {
        public FirstRunPage()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Two calls drop the two newest back-stack pages; any exception from either
                // removal is swallowed so the page still loads.
                NavigationService.RemoveBackEntry();
                NavigationService.RemoveBackEntry();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
