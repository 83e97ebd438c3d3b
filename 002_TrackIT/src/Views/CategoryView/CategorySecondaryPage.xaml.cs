/*
 * Code-behind for a XAML-compiled content page that only loads its markup-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TrackIT.ViewModels;
using Prism.Mvvm;

namespace TrackIT.Views.CategoryView
{
[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CategorySecondaryPage : ContentPage
	{
		public CategorySecondaryPage()
		{
			// Builds the controls declared in the paired XAML; without this call the page renders
			// empty.
			InitializeComponent();
		}
	}
}
