/*
 * Base page view model that, when the page is left, adds its concrete type name under
 * NavigatedFrom to the navigation parameters. Overrides must call the base method to keep that
 * entry.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public abstract class NavigatedAwarePageViewModel : BindableBase, INavigatedAware
    {
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            parameters.Add(NavigationParameterName.NavigatedFrom, GetType().Name);
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
