using Microsoft.Phone.Controls;

namespace Metroclass
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        /// <summary>
        /// The page's XAML defines only an empty layout grid.
        /// </summary>
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
