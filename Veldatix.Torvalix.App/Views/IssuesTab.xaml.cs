/*
 * Backs the issues tab page and asks its view model for more issues whenever the list scrolls its
 * last issue into view.
 */
using System.Linq;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    /// <inheritdoc />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IssuesTab : EventAwareContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IssuesTab"/> class.
        /// </summary>
        public IssuesTab()
        {
            this.InitializeComponent();
        }

        private void ListView_OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // The last item is read again on each appearance, so once more issues are added the
            // trigger moves to the new end; an empty list or another binding context gives null.
            var lastItem = (this.BindingContext as IssuesTabViewModel)?.IssueViewModels.LastOrDefault();

            if (lastItem == null)
            {
                return;
            }

            // Items are matched by SystemId, not by reference.
            if (e.Item is IssueViewModel itemAppeared
                && itemAppeared.Entity.SystemId == lastItem.Entity.SystemId)
            {
                (this.BindingContext as IssuesTabViewModel)?.LoadMoreCommand.Execute();
            }
        }
    }
}
