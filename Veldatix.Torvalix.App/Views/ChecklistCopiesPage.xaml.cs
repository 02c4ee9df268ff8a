/*
 * Loads more checklist copies as the user scrolls: when the list shows the last item of the bound
 * view model's last group, the handler runs that view model's load-more command.
 */
using Veldatix.Base.App.Behaviors;
using Veldatix.Base.App.Controls;
using Veldatix.Base.App.Images;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.UserControls;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using System.Linq;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Constants;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistCopiesPage : EventAwareContentPage
    {
        public ChecklistCopiesPage()
        {
            InitializeComponent();
        }

        private void ListView_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var viewModel = BindingContext as ChecklistCopiesPageViewModelBase;
            var lastGroup = viewModel?.ChecklistCopyViewModelGroups.LastOrDefault();
            var lastItem = lastGroup?.LastOrDefault();
            // Stops here if the binding context is not that view model type, there are no groups,
            // or the last group is empty.
            if (lastItem == null)
            {
                return;
            }

            // Items are matched by the SystemId of their GeneratedChecklistCopy entity rather than
            // by reference, so each entity must be that type or the cast throws.
            if (e.Item is ChecklistCopyViewModel searchGroup && ((GeneratedChecklistCopy)searchGroup.Entity).SystemId
                                                               == ((GeneratedChecklistCopy)lastItem.Entity).SystemId)
            {
                viewModel.LoadMoreCommand.Execute();
            }
        }
    }
}
