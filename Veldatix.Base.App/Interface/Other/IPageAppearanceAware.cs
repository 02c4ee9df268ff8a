/*
 * Receives notice when its page appears or disappears.
 */
namespace Veldatix.Base.App.Interface.Other
{
    public interface IPageAppearanceAware
    {
        void OnPageDisappearing();
        void OnPageAppearing();
    }
}
