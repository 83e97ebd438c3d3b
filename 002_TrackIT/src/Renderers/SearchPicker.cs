/*
 * A Picker that adds a bindable string Image property, stored through the bindable-property system
 * and otherwise unused here.
 */
using Xamarin.Forms;

namespace TrackIT.Renderers
{
    public class SearchPicker : Picker
    {
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(
          propertyName: "Image",
          returnType: typeof(string),
          declaringType: typeof(CustomPicker),
          defaultValue: string.Empty);

        /// <summary>
        /// GetValue and SetValue route through ImageProperty, so bindings, styles and direct sets
        /// all share one value.
        /// </summary>
        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
}
