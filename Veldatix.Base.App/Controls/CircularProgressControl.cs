using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    /// <summary>Shows the progress of a download as a circle.</summary>
    public class CircularProgressControl : ProgressBar
    {
    }
}
