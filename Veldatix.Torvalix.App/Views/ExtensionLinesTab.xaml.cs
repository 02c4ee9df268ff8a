/*
 * Subclasses ExtensionLinesPage without adding members, so it behaves exactly like its base page.
 */
using Veldatix.Torvalix.Shared.Model;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    public class ExtensionLinesTab : ExtensionLinesPage
    {

        /// <summary>
        /// Runs only the base parameterless constructor and adds no setup of its own.
        /// </summary>
        public ExtensionLinesTab() : base() { }

    }
}
