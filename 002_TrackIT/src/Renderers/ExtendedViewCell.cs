/*
 * A ViewCell that adds a bindable SelectedBackgroundColor, defaulting to Color.Default; this class
 * only stores the value and never applies it.
 */
using Xamarin.Forms;

namespace TrackIT.Renderers
{
    public class ExtendedViewCell : ViewCell
    {
        /// <summary>
        /// Registering it as a BindableProperty lets XAML bindings and styles set it.
        /// </summary>
        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create("SelectedBackgroundColor", typeof(Color), typeof(ExtendedViewCell), Color.Default);

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }
    }
}
