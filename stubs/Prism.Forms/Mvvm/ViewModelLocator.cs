// Stand-in for Prism's ViewModelLocator (Prism is not served): the AutowireViewModel attached
// property that the app's XAML sets on pages and views; set to true, it gives the view its view
// model as BindingContext. Written from the app's callers only.
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        // The view model each view was given here, so that navigation calls back only these and
        // not a BindingContext a page inherits from its parent.
        private static readonly ConditionalWeakTable<BindableObject, object> _viewModels = new ConditionalWeakTable<BindableObject, object>();

        public static bool? GetAutowireViewModel(BindableObject bindable)
        {
            return (bool?)bindable.GetValue(AutowireViewModelProperty);
        }

        public static void SetAutowireViewModel(BindableObject bindable, bool? value)
        {
            bindable.SetValue(AutowireViewModelProperty, value);
        }

        internal static object GetViewModel(BindableObject view)
        {
            return _viewModels.TryGetValue(view, out var viewModel) ? viewModel : null;
        }

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue != true)
            {
                return;
            }
            var viewModelType = ViewModelLocationProvider.GetViewModelType(bindable.GetType());
            if (viewModelType == null)
            {
                return;
            }
            var viewModel = ViewModelLocationProvider.DefaultViewModelFactory(bindable, viewModelType);
            _viewModels.Remove(bindable);
            _viewModels.Add(bindable, viewModel);
            bindable.BindingContext = viewModel;
        }
    }
}
