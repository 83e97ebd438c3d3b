// Stand-in for Prism's ViewModelLocationProvider (Prism is not served): which view model a view
// gets, from a mapping registered by the app or else from the Views -> ViewModels naming
// convention, and the factory that creates it. Written from the app's callers only.
using System;
using System.Collections.Generic;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<Type, Type> _mappings = new Dictionary<Type, Type>();

        /// <summary>
        /// Creates a view model for a view; PrismApplication sets it to resolve through its
        /// container with a navigation service bound to the view.
        /// </summary>
        internal static Func<object, Type, object> DefaultViewModelFactory = (view, viewModelType) => Activator.CreateInstance(viewModelType);

        /// <summary>Maps TView to TViewModel; a later call for the same view replaces the mapping.</summary>
        public static void Register<TView, TViewModel>()
        {
            _mappings[typeof(TView)] = typeof(TViewModel);
        }

        /// <summary>
        /// The mapped view model type, else X.Views.Y -> X.ViewModels.YViewModel (YModel when Y
        /// ends in "View") from the view's assembly; null when there is none.
        /// </summary>
        internal static Type GetViewModelType(Type viewType)
        {
            if (_mappings.TryGetValue(viewType, out var mapped))
            {
                return mapped;
            }
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }
    }
}
