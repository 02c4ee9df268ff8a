// Stand-in for Rg.Plugins.Popup (not the library): a popup is a page shown over the others; the
// Prism stand-in's popup navigation pushes and pops it. Nothing renders.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// This is empty, unlike the library's PopupPage, which has animation and background-click
    /// properties.
    /// </summary>
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public abstract class BaseAnimation
    {
    }

    public class FadeBackgroundAnimation : BaseAnimation
    {
    }

    public class MoveAnimation : FadeBackgroundAnimation
    {
    }

    public class ScaleAnimation : MoveAnimation
    {
    }
}
