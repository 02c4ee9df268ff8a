/*
 * Installs a Prism view-to-view-model resolver that builds the view model's type name from the
 * view's type name by string rules. It first looks in the view's own assembly and, if Type.GetType
 * finds nothing, retries in a sibling assembly whose name ends in ViewModel.
 * RegisterViewModelTypes must run before views are wired to view models for these rules to take
 * effect.
 */
using System;
using System.Globalization;
using System.Reflection;
using Prism.Mvvm;

namespace Veldatix.Base.App.Bootstrappers
{
    public class VmLocator
    {
        private static Type getDefaultViewModelTypeFromViewType(Type viewType)
        {
            var viewName = viewType.FullName;

            viewName = viewName.Replace(".Views.", ".ViewModels.");

            var viewAssemblyName = viewType.GetTypeInfo().Assembly.FullName;

            // Example: Shop.Views.LoginPage becomes Shop.ViewModels.LoginPageViewModel, while
            // Shop.Views.CartView only gets Model appended, giving Shop.ViewModels.CartViewModel.
            string suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";
            var viewModelName = $"{viewName}{suffix}, {viewAssemblyName}";

            return Type.GetType(viewModelName);
        }

        private static Type getViewModelTypeFromViewTypeFromOtherAssembly(Type viewType)
        {
            var viewName = viewType.FullName;

            // Example: view Shop.View.Views.LoginPage in assembly Shop.View becomes
            // Shop.Views.LoginPage, then Shop.ViewModel.PageViewModels.LoginPage, and gets suffix
            // ViewModel.
            viewName = viewName.Replace(".View.", ".");
            viewName = viewName.Replace(".Views.", ".ViewModel.PageViewModels.");

            string suffix = viewName.EndsWith("View") ? "Model" : "ViewModel";

            var viewAssemblyName = viewType.GetTypeInfo().Assembly.GetName().Name;

            // Assembly Shop.View ends in .View, so it becomes Shop.ViewModel; an assembly named
            // Shop also becomes Shop.ViewModel. The full lookup name is
            // Shop.ViewModel.PageViewModels.LoginPageViewModel, Shop.ViewModel.
            string suffixAssembly = viewAssemblyName.EndsWith(".View") ? "Model" : ".ViewModel";

            var viewModelName = string.Format(
                CultureInfo.InvariantCulture,
                "{0}{1}, {2}{3}",
                viewName,
                suffix,
                viewAssemblyName,
                suffixAssembly
            );

            return Type.GetType(viewModelName);
        }

        public static void RegisterViewModelTypes()
        {
            ViewModelLocationProvider.SetDefaultViewTypeToViewModelTypeResolver(
                viewType =>
                {
                    var viewModelType = getDefaultViewModelTypeFromViewType(viewType);

                    // Type.GetType returns null when the name does not resolve, which is what
                    // sends the lookup on to the second naming rule.
                    if (viewModelType != null)
                    {
                        return viewModelType;
                    }

                    viewModelType = getViewModelTypeFromViewTypeFromOtherAssembly(viewType);

                    return viewModelType;
                }
            );
        }
    }
}
