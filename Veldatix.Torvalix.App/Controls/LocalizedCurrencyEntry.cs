using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Controls
{
    /// <summary>An entry of an amount in the currency of the device's region.</summary>
    public class LocalizedCurrencyEntry : Entry
    {
    }
}
