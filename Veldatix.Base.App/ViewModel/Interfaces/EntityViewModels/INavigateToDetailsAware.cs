/*
 * Exposes the editable-navigation switch and the details command so that lists can bind them.
 */
using Prism.Commands;

namespace Veldatix.Base.App.ViewModel.Interfaces.EntityViewModels
{
    public interface INavigateToDetailsAware
    {
        bool NavigateAsEditable { get; set; }

        DelegateCommand NavigateToDetailsCommand { get; }
    }
}
