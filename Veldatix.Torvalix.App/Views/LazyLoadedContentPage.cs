using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Views;

/// <summary>A tab whose content is made when it is first shown (see LazyContentPageBehavior).</summary>
public class LazyLoadedContentPage : ContentPage
{
}
