using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TrackIT.Views {
	[XamlFilePath("Views\\LogonPage.xaml")]
	public partial class LogonPage : ContentPage {
	}
}
