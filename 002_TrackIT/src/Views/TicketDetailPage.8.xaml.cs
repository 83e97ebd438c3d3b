using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;
using Prism.Common;
using TrackIT.ViewModels;

namespace TrackIT.Views
{
	public partial class TicketDetailPage : ContentPage
	{
		/// <summary>
		/// No binding context set here; Prism's AutowireViewModel in the XAML supplies it.
		/// </summary>
		public TicketDetailPage ()
		{
			// Loads the XAML; must run before any named element is touched.
			InitializeComponent ();
		}
	}
}
