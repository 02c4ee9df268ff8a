using Xamarin.Forms;

namespace Veldatix.Base.App.Themes
{
    public partial class BaseTheme : ResourceDictionary
    {
    }
}
