/*
 * Declares computing the keyboard height as a double for a given page rectangle.
 */
using Xamarin.Forms;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IKeyboardHeightService
    {
        double GetKeyboardHeight(Rectangle pageRectangle);
    }
}
