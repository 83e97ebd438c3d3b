/*
 * Code-behind for a compiled XAML content page whose constructor only loads its markup.
 */
using Prism.Mvvm;
using TrackIT.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views.AssetTypeView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetTypeDynamicPage : ContentPage
    {
        public AssetTypeDynamicPage()
        {
            // Builds the elements declared in XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
