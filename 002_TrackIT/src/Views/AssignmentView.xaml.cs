/*
 * Reusable Xamarin.Forms view that exposes an assignment collection and one selected assignment as
 * bindable properties, so a hosting page can supply both through bindings.
 */
using Prism.Commands;
using System.Collections.ObjectModel;
using TrackIT.Models;
using TrackIT.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TrackIT.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssignmentView : ContentView
    {
        /// <summary>
        /// Defaults to null and binds two-way unless a binding sets its own mode, so a collection
        /// replaced here can flow back to the source.
        /// </summary>
        public static readonly BindableProperty AssignmentListProperty =
            BindableProperty.Create(nameof(AssignmentList), typeof(ObservableCollection<Assignments>), typeof(ObservableCollection<Assignments>), null,
                BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => { });

        public ObservableCollection<Assignments> AssignmentList
        {
            // Returns null until a value or binding sets the property.
            get => (ObservableCollection<Assignments>)GetValue(AssignmentListProperty);
            set => SetValue(AssignmentListProperty, value);
        }

        /// <summary>
        /// Binds one-way by default, so values flow only from the source into this view.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(Assignments), typeof(Assignments), null,
                BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => { });

        public Assignments SelectedItem
        {
            get => (Assignments)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public AssignmentView()
        {
            // Builds the XAML-defined content, compiled at build time per the class attribute.
            InitializeComponent();
        }
    }
}
