/*
 * Keeps the widget square inside a FlexLayout: on each size allocation it sets its flex basis from
 * the screen orientation, then matches the inner grid's height to the grid's width.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectLandingPageWidget : Frame
    {
        public ProjectLandingPageWidget()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            setWidthForDisplayOrientation();
            setHeightEqualToWidth();
        }

        private void setWidthForDisplayOrientation()
        {
            // Relative basis: a third of the container in landscape, a fifth otherwise.
            if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
            {
                FlexLayout.SetBasis(this, new FlexBasis(0.333f, true));
            }
            else
            {
                FlexLayout.SetBasis(this, new FlexBasis(0.2f, true));
            }
        }

        private void setHeightEqualToWidth()
        {
            // Skips before the grid has a width, and compares whole numbers so fractional
            // differences don't cause repeated HeightRequest changes and re-layouts.
            if (grid.Width > 0 && (int)grid.Width != (int)grid.HeightRequest)
            {
                grid.HeightRequest = (int)grid.Width;
            }
        }
    }
}
