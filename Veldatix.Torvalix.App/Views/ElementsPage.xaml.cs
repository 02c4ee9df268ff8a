/*
 * Ties the list's selection to the view model: after a binding context arrives, each tablet
 * navigation event selects the item the view model returns for focus.
 */
using System;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElementsPage
    {
        private ElementsPageViewModel _elementsPageViewModel;
        public ElementsPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null context casts to null and skips subscribing; a context of any other type
            // makes this cast throw.
            _elementsPageViewModel = (ElementsPageViewModel) BindingContext;
            if (_elementsPageViewModel != null)
                _elementsPageViewModel.PageNavigatedTablet += onPageNavigatedTablet;
        }

        private void onPageNavigatedTablet(object sender, EventArgs args)
        {
            _listView.SelectedItem = _elementsPageViewModel.GetViewModelToFocus();
        }
    }
}
