/*
 * Code-behind for a compiled XAML page whose web view shares its binding context with its source.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotesPage : ContentPage
    {
        public NotesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the web view's binding context onto its source, so bindings on the source use the
        /// same data as the view.
        /// </summary>
        void WebView_BindingContextChanged(object sender, EventArgs e)
        {
            (sender as WebView).Source.BindingContext = (sender as WebView).BindingContext;
        }
    }
}
