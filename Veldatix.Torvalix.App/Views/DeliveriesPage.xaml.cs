/*
 * Selects a list item in response to tablet navigation: when a DeliveriesPageViewModel becomes the
 * binding context, the page subscribes to its PageNavigatedTablet event, and each time that event
 * is raised it sets _listView's selection to the item that GetViewModelToFocus returns.
 */
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.UserControls;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Base.App.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Veldatix.Base.App;

namespace Veldatix.Torvalix.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveriesPage
    {
        #region "FIELDS"
        private DeliveriesPageViewModel _deliveriesPageViewModel;
        #endregion

        #region "CONSTRUCTORS"
        public DeliveriesPage()
        {
            InitializeComponent();
        }
        #endregion

        #region "EVENT HANDLING"
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The cast throws if BindingContext is some other type, but a null context passes
            // through, which is why the null check follows.
            _deliveriesPageViewModel = (DeliveriesPageViewModel)BindingContext;

            if (_deliveriesPageViewModel != null)
            {
                _deliveriesPageViewModel.PageNavigatedTablet += onPageNavigatedTablet;
            }
        }

        private void onPageNavigatedTablet(object sender, EventArgs args)
        {
            // This reads the view model stored at the latest binding context change.
            _listView.SelectedItem = _deliveriesPageViewModel.GetViewModelToFocus();
        }
        #endregion
    }
}
