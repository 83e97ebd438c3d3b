/*
 * Master-detail page whose private handler shows or hides the master pane.
 */
using Xamarin.Forms;

namespace TrackIT.Views
{
    public partial class HomePage : MasterDetailPage
    {
        public HomePage()
        {
            InitializeComponent();
        }

        private void OnToggleRequest()
        {
            // Each call flips the current state, so a second call undoes the first.
            IsPresented = !IsPresented;
        }
    }
}
