/*
 * Outcomes of a loading run, with None as the default zero value.
 */
namespace Veldatix.Base.App.ViewModel.Interfaces.Other
{
    public enum LoadingResult
    {
        None,
        Busy,
        Success,
        Failure
    }
}
