/*
 * Builds, in code, a 53-high denim-blue bar for use as a control template. A tap anywhere on it
 * runs a bound command, the middle column shows bound text, and the right column holds a continue
 * icon whose visibility is bound.
 */
namespace TrackIT
{
    using Prism.Autofac;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : PrismApplication
    {
        private View LoadButtonTemplate()
        {
            // Both colour keys must already exist in the app's resources, because they are looked
            // up and cast to Color when the bar is built.
            var grid = new Grid
            {
                BackgroundColor = (Color)Resources["denim_blue"],
                HeightRequest = 53
            };

            var tap = new TapGestureRecognizer
            {
                CommandParameter = "false",
                NumberOfTapsRequired = 1
            };
            // TemplateBinding paths start at the templated control, so Parent.BindingContext reads
            // the command from the container's view model, and each tap passes the string "false".
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("Parent.BindingContext.ButtonClickCommand"));
            grid.GestureRecognizers.Add(tap);

            // The two equal 40-unit side columns keep the star column, and with it the label,
            // centred across the whole bar.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var label = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = (Color)Resources["white"]
            };
            Grid.SetColumn(label, 1);
            label.SetBinding(Label.TextProperty, new TemplateBinding("Parent.BindingContext.ButtonText"));
            grid.Children.Add(label);

            var image = new Image
            {
                Source = ImageSource.FromFile("continue_icon.png"),
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 12,
                WidthRequest = 14
            };
            image.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("Parent.BindingContext.IsContinueIconVisible"));
            Grid.SetColumn(image, 2);
            grid.Children.Add(image);

            return grid;
        }
    }
}
