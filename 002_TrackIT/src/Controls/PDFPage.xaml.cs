using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TrackIT.Controls {
	[XamlFilePath("Controls\\PDFPage.xaml")]
	public partial class PDFPage : ContentPage {
	}
}
