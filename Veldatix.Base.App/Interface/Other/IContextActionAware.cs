/*
 * Refreshes context actions, optionally given the work order index that triggered the refresh.
 */
namespace Veldatix.Base.App.Interface.Other
{
    public interface IContextActionAware
    {
        void UpdateContextActions(int? triggeredByWorkOrderIdx);
    }
}
