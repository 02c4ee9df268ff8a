/*
 * Marker interface with no members; implementing it is the only signal it carries.
 */
namespace Veldatix.Base.App.ViewModel.Interfaces.Other
{
    public interface IPullToRefreshAware
    {
    }
}
