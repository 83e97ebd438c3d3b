/*
 * Draws a row of star images into the MainLayout stack declared in XAML, as a bindable rating
 * control. Only a change of Rating rebuilds the row. The callback clears the stack, adds filled
 * stars for the rating, then adds empty stars up to TotalRating, reading the image paths and width
 * at that moment. So TotalRating, StarWidthRequest and both image paths must be set before Rating,
 * because changing them later leaves the drawn stars as they were. Each star carries the same tap
 * recognizer, whose command comes from a TapCommand on the binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RatingControl : ContentView
	{
		/// <summary>
		/// The default of -1 means the first assignment of any value, 0 included, differs from the
		/// default, so the callback runs and the row gets drawn.
		/// </summary>
		public static readonly BindableProperty RatingProperty =
			BindableProperty.Create("Rating", typeof(int), typeof(RatingControl), -1, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
		   {
			   StackLayout stackLayout = (bindable as RatingControl).MainLayout;
			   stackLayout.Children.Clear();

			   // One recognizer is shared by every star built in this pass, and its Command
			   // binding path resolves against the binding context it gets from the star, so
			   // tapping any star runs the same command.
			   TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
			   tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "TapCommand");

			   // A rating of 3 adds three filled stars, while zero or a negative rating adds none.
			   for (int i = 0; i < (int)newValue; i++)
			   {
				   var star = new Image()
				   {
					   Source = ImageSource.FromFile((bindable as RatingControl).SelectedStarImage),
					   WidthRequest = (bindable as RatingControl).StarWidthRequest,
					   Margin = new Thickness(5.0, 0.0, 5.0, 0.0),
					   VerticalOptions = LayoutOptions.Fill,
				   };
				   star.GestureRecognizers.Add(tapGestureRecognizer);
				   stackLayout.Children.Add(star);
			   }

			   // Empty stars fill the gap up to TotalRating; none are drawn when Rating is at
			   // least TotalRating, and a negative rating draws TotalRating of them. Example:
			   // Rating 3, TotalRating 5 gives 3 filled and 2 empty.
			   for (int i = System.Math.Max((int)newValue, 0); i < (bindable as RatingControl).TotalRating; i++)
			   {
				   var star = new Image()
				   {
					   Source = ImageSource.FromFile((bindable as RatingControl).UnselectedStarImage),
					   WidthRequest = (bindable as RatingControl).StarWidthRequest,
					   Margin = new Thickness(5.0, 0.0, 5.0, 0.0),
					   VerticalOptions = LayoutOptions.Fill,
				   };
				   star.GestureRecognizers.Add(tapGestureRecognizer);
				   stackLayout.Children.Add(star);
			   }
		   });

		public static readonly BindableProperty TotalRatingProperty =
			BindableProperty.Create("TotalRating", typeof(int), typeof(RatingControl), 0, BindingMode.TwoWay);

		public static readonly BindableProperty StarWidthRequestProperty =
			BindableProperty.Create("StarWidthRequest", typeof(int), typeof(RatingControl), 20, BindingMode.TwoWay);

		public static readonly BindableProperty SelectedStarImageProperty =
			BindableProperty.Create("SelectedStarImage", typeof(string), typeof(RatingControl), null, BindingMode.TwoWay);

		public static readonly BindableProperty UnselectedStarImageProperty =
			BindableProperty.Create("UnselectedStarImage", typeof(string), typeof(RatingControl), null, BindingMode.TwoWay);

		public int Rating
		{
			get { return (int)GetValue(RatingProperty); }
			set { SetValue(RatingProperty, value); }
		}

		public int TotalRating
		{
			get { return (int)GetValue(TotalRatingProperty); }
			set { SetValue(TotalRatingProperty, value); }
		}

		public int StarWidthRequest
		{
			get { return (int)GetValue(StarWidthRequestProperty); }
			set { SetValue(StarWidthRequestProperty, value); }
		}

		public string SelectedStarImage
		{
			get { return (string)GetValue(SelectedStarImageProperty); }
			set { SetValue(SelectedStarImageProperty, value); }
		}

		public string UnselectedStarImage
		{
			get { return (string)GetValue(UnselectedStarImageProperty); }
			set { SetValue(UnselectedStarImageProperty, value); }
		}

		public RatingControl()
		{
			InitializeComponent();
		}
	}

}
