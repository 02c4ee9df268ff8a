/*
 * Whenever the page's binding context changes, it passes its _listView control to the tree view
 * model taken from the bound page view model.
 */
using Veldatix.Base.App.ViewModel.Other.TreeNode;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.App.ViewModel.Other;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtensionLinesPage : EventAwareContentPage
    {
        public ExtensionLinesPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The as cast and ?. both yield null, whether the context is another type or its tree
            // view model is unset.
            ExtensionLineTreeViewModel viewModel = (this.BindingContext as ExtensionLinesPageViewModel)?.ExtensionLineTreeViewModel;

            // Returning here leaves the list view unattached until a later context change supplies
            // a tree view model.
            if (viewModel == null)
            {
                return;
            }

            ((ITreeViewModel)viewModel).SetListView(this._listView);
        }
    }
}
