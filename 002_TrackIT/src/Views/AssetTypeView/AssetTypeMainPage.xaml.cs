/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using TrackIT.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views.AssetTypeView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssetTypeMainPage : ContentPage
	{
		public AssetTypeMainPage()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
