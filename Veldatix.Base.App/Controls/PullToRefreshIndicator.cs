using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    /// <summary>Shows that a pull-to-refresh is running.</summary>
    public class PullToRefreshIndicator : ActivityIndicator
    {
    }
}
