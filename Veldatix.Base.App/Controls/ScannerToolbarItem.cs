/*
 * Toolbar button that opens and closes a scanner through its view model. When the binding context
 * implements IScannerViewModel, its label and icon are bound to that model. A click runs its
 * OpenCloseScannerCommand and does nothing for other contexts.
 */
using System;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class ScannerToolbarItem : ExtendedToolbarItem
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ScannerToolbarItem()
        {
            Clicked += openCloseScannerClicked;

            // iOS gets a localized label up front; the binding below replaces it once a scanner
            // view model arrives.
            if (Device.RuntimePlatform == Device.iOS)
                Text = _res.Scan;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var viewModel = BindingContext as IScannerViewModel;

            if (viewModel != null)
            {
                // The paths are resolved against the view model, which must expose
                // ScanToolbarItemText and ScanToolbarItemIcon.
                SetBinding(MenuItem.TextProperty, new Binding("ScanToolbarItemText"));
                SetBinding(MenuItem.IconImageSourceProperty, new Binding("ScanToolbarItemIcon"));
            }
        }

        private void openCloseScannerClicked(object sender, EventArgs args)
        {
            IScannerViewModel viewModel = BindingContext as IScannerViewModel;
            // The context is cast again on each click, so the command of the current view model
            // runs.
            viewModel?.OpenCloseScannerCommand.Execute();
        }
    }
}
