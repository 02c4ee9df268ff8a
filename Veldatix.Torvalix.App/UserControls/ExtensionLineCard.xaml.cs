/*
 * A stack-layout card whose event handler, on Android only, empties its entry container when the
 * container's first child is a numeric-keyboard Entry.
 */
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtensionLineCard : StackLayout
    {
        public ExtensionLineCard() =>
            InitializeComponent();

        private void navigateToCommentsTapped(object sender, System.EventArgs e)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // Only the first child is checked, and an empty container ends the handler here.
                View childView = _entryViewParent.Children.FirstOrDefault();
                if (childView == null) return;

                Entry childEntry = childView as Entry;
                if (childEntry != null && childEntry.Keyboard == Keyboard.Numeric)
                {
                    // Clear removes every child of the container, not just the Entry that was
                    // checked.
                    _entryViewParent.Children.Clear();
                }
            }
        }
    }
}
