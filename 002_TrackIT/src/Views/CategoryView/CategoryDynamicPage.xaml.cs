/*
 * Xamarin.Forms page whose layout comes entirely from its XAML markup.
 */
using Xamarin.Forms;

namespace TrackIT.Views.CategoryView
{
    public partial class CategoryDynamicPage : ContentPage
    {
        public CategoryDynamicPage()
        {
            // Builds the XAML-defined layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
