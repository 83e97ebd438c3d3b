/*
 * Xamarin.Forms page code-behind; its constructor only loads the XAML-declared layout.
 */
using Xamarin.Forms;

namespace TrackIT.Views
{
    public partial class SelectRolePage : ContentPage
    {
        public SelectRolePage()
        {
            InitializeComponent();
        }
    }
}
