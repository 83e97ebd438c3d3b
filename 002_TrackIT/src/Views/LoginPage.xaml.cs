/*
 * Xamarin.Forms page whose constructor loads its XAML-defined layout, discarding any exception.
 */
using Xamarin.Forms;

namespace TrackIT.Views
{
	public partial class LoginPage : ContentPage
	{
		public LoginPage()
		{
			try
			{
				InitializeComponent();
			}
			catch (System.Exception)
			{
			}
		}
	}
}
