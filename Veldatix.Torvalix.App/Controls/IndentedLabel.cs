using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Controls
{
    /// <summary>A label of a detail field, set in from the edge.</summary>
    public class IndentedLabel : Label
    {
    }
}
