using Xamarin.Forms;

namespace TrackIT.Views
{
    /// <summary>
    /// Page or View to present all available views
    /// </summary>
    public partial class AllViewsContentView : ContentView
	{
        /// <summary>
        /// name: Foo
        /// proparty: binded proparty 
        /// </summary>
        public static readonly BindableProperty FooProperty = BindableProperty.Create(propertyName: "Foo", returnType: typeof(string), declaringType: typeof(AllViewsContentView), defaultValue: default(string));

		/// <summary>
		/// Prism autowires the view model from the XAML, so the list binds to Views, SelectedView
		/// and SelectedViewCommand without any setup here.
		/// </summary>
		public AllViewsContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CLR wrapper over FooProperty; bindings go through the bindable property.
        /// </summary>
        public string Foo
        {
            get { return (string)GetValue(FooProperty); }
            set { SetValue(FooProperty, value); }
        }
    }
}
