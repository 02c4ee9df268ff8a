/*
 * A settable flag telling whether some loading is under way.
 */
namespace Veldatix.Base.App.ViewModel.Interfaces.Other
{
    public interface ILoadingStateViewModel
    {
        bool IsSomethingLoading { get; set; }
    }
}
