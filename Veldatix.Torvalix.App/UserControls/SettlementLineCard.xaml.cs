/*
 * A card layout whose comments tap handler, on Android only, empties _entryViewParent when its
 * first child is a numeric-keyboard Entry.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettlementLineCard : StackLayout
    {
        public SettlementLineCard()
        {
            InitializeComponent();
        }

        private void navigateToCommentsTapped(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                var element = _entryViewParent.Children.FirstOrDefault();
                // An empty container has nothing to inspect, so the handler stops here.
                if (element == null)
                    return;

                if (element is Entry entry && entry.Keyboard == Keyboard.Numeric) 
                {
                    // Clear removes every child, not just the matched Entry.
                    _entryViewParent.Children.Clear();
                }
            }
        }
    }
}
