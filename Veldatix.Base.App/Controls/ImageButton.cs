/*
 * Shares its name with Xamarin.Forms.ImageButton and derives from it without adding members.
 */
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class ImageButton : Xamarin.Forms.ImageButton
    {
    }
}
