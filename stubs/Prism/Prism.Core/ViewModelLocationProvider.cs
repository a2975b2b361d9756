// Stand-in for the Prism library: finds a view's view model type, by registration or by the
// Views -> ViewModels naming convention (X.Views.Pages.LoginView -> X.ViewModels.Pages.LoginViewModel).
using System;
using System.Collections.Generic;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Type> registered = new Dictionary<string, Type>();

        public static void Register(string viewTypeName, Type viewModelType)
        {
            lock (registered) registered[viewTypeName] = viewModelType;
        }

        public static Type GetViewModelType(Type viewType)
        {
            lock (registered)
            {
                if (registered.TryGetValue(viewType.ToString(), out var known)) return known;
            }
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View") ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }
    }
}
