/*
 * Code-behind for a XAML-defined content page; it adds no logic beyond loading its markup.
 */
using TrackIT.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable XAMLC
namespace TrackIT.Views.CategoryView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryMainPage : ContentPage
    {
        public CategoryMainPage()
        {
            // Builds the controls declared in XAML; fields for named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
