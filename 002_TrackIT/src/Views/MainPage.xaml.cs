using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TrackIT.Views {
	[XamlFilePath("Views\\MainPage.xaml")]
	public partial class MainPage : ContentPage {
	}
}
