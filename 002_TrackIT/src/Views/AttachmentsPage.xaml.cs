using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TrackIT.Views {
	[XamlFilePath("Views\\AttachmentsPage.xaml")]
	public partial class AttachmentsPage : ContentPage {
	}
}
