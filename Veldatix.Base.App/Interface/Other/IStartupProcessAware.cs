/*
 * Receives the deep link string given during startup for further processing.
 */
namespace Veldatix.Base.App.Interface.Other
{
    public interface IStartupProcessAware
    {
        void PostProcessParams(string deeplink);
    }
}
