/*
 * Code-behind for the settings page. It only loads the page's XAML and adds no logic.
 */
using Microsoft.Phone.Controls;

namespace Metroclass
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
