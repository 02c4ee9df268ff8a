/*
 * A subclass of the Xamarin.Forms SearchBar that adds no members.
 */
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class ExtendedSearchBar : SearchBar
    {
    }
}
