/*
 * Backs a XAML-compiled resource dictionary whose entries come from its markup.
 */
using TrackIT.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlsResource : ResourceDictionary
    {
        public ControlsResource()
        {
            // Loads the XAML entries; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
