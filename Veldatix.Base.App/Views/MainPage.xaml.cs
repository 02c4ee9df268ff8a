/*
 * Sets up a flyout shell whose layout is popover on iOS and UWP. On iOS it also watches for the
 * Detail page being replaced, then listens to that page's CurrentPage changes so popover layout is
 * set again when the detail is at its root page in portrait orientation. Appearing and
 * disappearing events are passed to the binding context when it implements IPageAppearanceAware.
 */
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : FlyoutPage
    {
        public MainPage()
        {
            InitializeComponent();
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    // Only iOS subscribes, so the Detail-watching chain below runs on no other
                    // platform.
                    PropertyChanged += checkForDetailPropertyChange;
                    Flyout.IconImageSource = "hamburger.png";
                    FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
                    break;
                case Device.UWP:
                    FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
                    break;
            }
        }

        private void checkForDetailPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Detail")
                return;

            // Removing before adding leaves one handler even if Detail is set to the same page
            // again.
            Detail.PropertyChanged -= coverForHamburgerMenuIconReload;
            Detail.PropertyChanged += coverForHamburgerMenuIconReload;
        }

        private void coverForHamburgerMenuIconReload(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "CurrentPage")
                return;

            // More than one page on the stack means a pushed page is showing, so the layout is
            // left as is.
            if (Detail.Navigation.NavigationStack.Count > 1)
                return;

            DeviceOrientation orientation = DependencyService.Get<IOrientationService>().GetOrientation();
            // Landscape or any other non-portrait value leaves the layout unchanged.
            if (orientation != DeviceOrientation.Portrait)
                return;

            FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
        }

        protected override void OnAppearing()
        {
            (BindingContext as IPageAppearanceAware)?.OnPageAppearing();

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            (BindingContext as IPageAppearanceAware)?.OnPageDisappearing();

            base.OnDisappearing();
        }
    }
}
