using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;


namespace TrackIT.Views
{
    public partial class AssignmentDetailPage : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Looks a key up in the page's own resources first, then in the application's, so
        /// page-level styles override app-wide ones.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Returns null only when there is no current application or it has no resources; a key
            // missing from the application dictionary throws.
            return global::Xamarin.Forms.Application.Current?.Resources?[key];
        }

        private object LoadDataTemplate()
        {
            var __Label = new global::Xamarin.Forms.Label 
            {
                // The translation is read once while building the layout, so a later language
                // change does not update this text.
                Text = (string)((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::TrackIT.Extensions.TranslateExtension { Text = "NoRecords" }).ProvideValue(null),
                Style = (global::Xamarin.Forms.Style)FindStaticResource("TextStyle22"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = (double)new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("18"),
                TextColor = global::Xamarin.Forms.Color.Black,
                Margin = new global::Xamarin.Forms.Thickness(20, 0, 20, 0),
            };
            // Shown only while the assignment has no linked solution.
            __Label.SetBinding(global::Xamarin.Forms.Label.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsSolutionEmptyLabelVisible"));
            var __Label0 = new global::Xamarin.Forms.Label 
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = (global::Xamarin.Forms.Style)FindStaticResource("TextStyle22"),
                VerticalOptions = LayoutOptions.StartAndExpand,
            };
            // Bound to the same flag through the inverse converter, so exactly one of the two
            // labels is visible at a time.
            __Label0.SetBinding(global::Xamarin.Forms.Label.IsVisibleProperty, new global::Xamarin.Forms.Binding("IsSolutionEmptyLabelVisible", converter: (global::Xamarin.Forms.IValueConverter)FindStaticResource("InverseBooleanConverterKey")));
            var __Span0 = new global::Xamarin.Forms.Span();
            // The title goes in a span so it can take the blue link colour.
            __Span0.SetBinding(global::Xamarin.Forms.Span.TextProperty, new global::Xamarin.Forms.Binding("AssignmentField.AssignmentSolution"));
            __Span0.SetValue(global::Xamarin.Forms.Span.TextColorProperty, global::Xamarin.Forms.Color.Blue);
            var __FormattedString0 = new global::Xamarin.Forms.FormattedString();
            __FormattedString0.Spans.Add(__Span0);
            __Label0.SetValue(global::Xamarin.Forms.Label.FormattedTextProperty, __FormattedString0);
            var __ToToGestureRecognizer = new global::Xamarin.Forms.TapGestureRecognizer();
            __ToToGestureRecognizer.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, new global::Xamarin.Forms.Binding("NavigateToSolutionCommand"));
            // Passes the solution ID's Value to the command rather than the ID object itself.
            __ToToGestureRecognizer.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, new global::Xamarin.Forms.Binding("AssignmentField.SolutionID.Value"));
            __ToToGestureRecognizer.SetValue(global::Xamarin.Forms.TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
            __Label0.GestureRecognizers.Add(__ToToGestureRecognizer);
            var __StackLayout0 = new global::Xamarin.Forms.StackLayout 
            {
                Children =                         {
                    __Label
,                    __Label0
                }
                ,
            };
            var __StackLayout = new global::Xamarin.Forms.StackLayout 
            {
                Orientation = StackOrientation.Vertical,
                Padding = new global::Xamarin.Forms.Thickness(15, 0, 10, 0),
                Children =                         {
                    __StackLayout0
                }
                ,
            };
            // Gives the layout its own name scope, so names inside it do not clash with names on
            // the page.
            NameScope.SetNameScope(__StackLayout, new global::Xamarin.Forms.Internals.NameScope());
            return __StackLayout;
        }
    }
}
