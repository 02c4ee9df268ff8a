/*
 * Button subclass with a selection flag and a code string, stored as plain properties rather than
 * bindable ones.
 */
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.UserControls
{
    public class CustomButton : Button
    {
        public bool IsSelected { get; set; }
        public string Code { get; set; }
    }
}
