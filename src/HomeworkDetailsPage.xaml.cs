/*
 * Homework details page whose code only builds its XAML-defined components in the constructor.
 */
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Metroclass
{
    public partial class HomeworkDetailsPage : PhoneApplicationPage
    {
        public HomeworkDetailsPage()
        {
            InitializeComponent();
        }
    }
}
