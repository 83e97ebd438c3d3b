using Xamarin.Forms;

namespace TrackIT.Controls
{
    /// <summary>
    /// A label that shows TitleText, the value chosen in a picker beside it.
    /// </summary>
    public class CustomLabel : Label
    {
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(TitleText), typeof(string), typeof(CustomLabel), propertyChanged: OnTitleTextChanged);

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        static void OnTitleTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CustomLabel)bindable).Text = (string)newValue;
        }
    }
}
