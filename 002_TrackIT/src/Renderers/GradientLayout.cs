/*
 * StackLayout carrying start and end colours as plain, non-bindable properties.
 */
using Xamarin.Forms;

namespace TrackIT.Renderers
{
    public class GradientLayout : StackLayout
    {
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
    }
}
