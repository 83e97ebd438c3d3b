using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TrackIT.Views {
	[XamlFilePath("Views\\ActionDetailPage.xaml")]
	public partial class ActionDetailPage : ContentPage {
	}
}
