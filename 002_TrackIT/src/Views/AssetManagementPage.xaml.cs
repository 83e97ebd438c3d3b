/*
 * Code-behind for a Xamarin.Forms page; construction just builds its XAML-declared controls.
 */
namespace TrackIT.Views {
    public partial class AssetManagementPage : Xamarin.Forms.ContentPage {
        public AssetManagementPage() {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
