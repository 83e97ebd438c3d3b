/*
 * Shows a Xamarin.Forms page whose content is defined in its XAML, compiled at build time, so
 * constructing the page just loads that markup.
 */
using Prism.Mvvm;
using TrackIT.Converters;
using TrackIT.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TrackIT.Renderers;
using TrackIT.Behaviors;
using System;
using TrackIT.Extensions;

namespace TrackIT.Views.AssetTypeView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetTypeSecondaryPage : ContentPage
    {    
        public AssetTypeSecondaryPage()
        {
            try
            {
                // Any exception raised while loading the XAML is thrown again to whoever creates
                // the page.
                InitializeComponent();
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
    }
}
