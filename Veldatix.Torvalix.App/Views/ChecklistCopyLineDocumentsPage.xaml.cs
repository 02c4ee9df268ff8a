/*
 * Defines a documents page for checklist copy lines that adds nothing to TorvalixDocumentsPage, so
 * it inherits all layout and behaviour.
 */
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.Shared.Model.Models;
using Veldatix.Torvalix.App.Interface;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class ChecklistCopyLineDocumentsPage : TorvalixDocumentsPage
    {
        /// <summary>
        /// The base constructor runs implicitly and does all setup.
        /// </summary>
        public ChecklistCopyLineDocumentsPage()
        {
        }
    }
}
