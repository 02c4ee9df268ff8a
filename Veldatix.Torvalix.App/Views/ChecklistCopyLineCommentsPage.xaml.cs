/*
 * Defines a comments page for checklist copy lines that adds nothing to CommentsPage, so its
 * layout and behaviour come entirely from that base class.
 */
using Veldatix.Base.App.Communicator;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.Shared.Model.Models;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class ChecklistCopyLineCommentsPage : CommentsPage
    {
        /// <summary>
        /// The empty body only lets the base CommentsPage constructor run implicitly.
        /// </summary>
        public ChecklistCopyLineCommentsPage()
        {
        }
    }
}
