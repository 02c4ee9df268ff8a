/*
 * Exposes whether the implementing object is currently visible.
 */
namespace Veldatix.Base.App.Interface.Other
{
    public interface IVisibilityAware
    {
        bool IsVisible { get; }
    }
}
