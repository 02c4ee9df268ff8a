using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Controls
{
    /// <summary>A field showing the data picked, that opens its picker when tapped.</summary>
    public class DataPicker : Label
    {
    }
}
