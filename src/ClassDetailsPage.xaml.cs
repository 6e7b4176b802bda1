/*
 * Code-behind for the class details page; it only loads its XAML-defined content.
 */
using Microsoft.Phone.Controls;

namespace Metroclass
{
    public partial class ClassDetailsPage : PhoneApplicationPage
    {
        public ClassDetailsPage()
        {
            InitializeComponent();
        }
    }
}
