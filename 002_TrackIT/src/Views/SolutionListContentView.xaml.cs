/*
 * A reusable view that lets a parent page supply a collection of Solution items and a selected
 * Solution through data binding, with its layout built from compiled XAML.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TrackIT.Models;

namespace TrackIT.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SolutionListContentView : ContentView
	{
		/// <summary>
		/// No default value or change callback is given, so the list is null until bound or set.
		/// </summary>
		public static readonly BindableProperty SolutionListProperty =
			BindableProperty.Create(
				nameof(SolutionList),
				typeof(ObservableCollection<Solution>),
				typeof(SolutionListContentView));

		/// <summary>
		/// The selected solution likewise starts as null.
		/// </summary>
		public static readonly BindableProperty SelectedItemProperty =
			BindableProperty.Create(
				nameof(SelectedItem),
				typeof(Solution),
				typeof(SolutionListContentView));

		public ObservableCollection<Solution> SolutionList
		{
			get => (ObservableCollection<Solution>)GetValue(SolutionListProperty);
			set => SetValue(SolutionListProperty, value);
		}

		public Solution SelectedItem
		{
			get => (Solution)GetValue(SelectedItemProperty);
			set => SetValue(SelectedItemProperty, value);
		}

		public SolutionListContentView()
		{
			// Builds the XAML-defined child elements.
			InitializeComponent();
		}
	}
}
