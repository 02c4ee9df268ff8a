/*
 * Shows checklist copy lines in a list and moves to whichever line the bound view model announces.
 * When a view model is bound, the page stores it and subscribes to its LineFocused event. Each
 * event looks up the matching line by id, then selects it and scrolls it into view.
 */
using System;
using System.Linq;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistCopyLinesDetailsPage : EventAwareContentPage
    {
        private ChecklistCopyLinesDetailsPageViewModel _checklistCopyLinesDetailsPageViewModel;

        public ChecklistCopyLinesDetailsPage() =>
            InitializeComponent();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Without this guard, clearing the binding context would make the subscription below
            // throw on a null view model.
            if (BindingContext == null) return;
            _checklistCopyLinesDetailsPageViewModel = (ChecklistCopyLinesDetailsPageViewModel) BindingContext;
            _checklistCopyLinesDetailsPageViewModel.LineFocused += scrollToItem;
        }

        private void scrollToItem(object sender, Guid? id)
        {
            // This yields null when no line's SystemId equals the id, including when id is null,
            // so the selection is cleared.
            var checklistCopyLinesDetailsPageViewModelChecklistCopyLineViewModel = _checklistCopyLinesDetailsPageViewModel.ChecklistCopyLineViewModels
                .FirstOrDefault(x => x.Entity.SystemId == id);
            _listView.SelectedItem = checklistCopyLinesDetailsPageViewModelChecklistCopyLineViewModel;
            _listView.ScrollTo(checklistCopyLinesDetailsPageViewModelChecklistCopyLineViewModel, ScrollToPosition.MakeVisible, true);
        }
    }
}
