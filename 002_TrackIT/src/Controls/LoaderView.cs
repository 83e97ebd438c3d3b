using Xamarin.Forms;

namespace TrackIT.Controls
{
    /// <summary>
    /// A dimmed overlay with a running activity indicator; pages show it while they are busy.
    /// </summary>
    public class LoaderView : ContentView
    {
        public LoaderView()
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.3);
            Content = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
