/*
 * Toolbar button that collapses or expands a whole tree. It uses a fixed icon, plus a localized
 * label on iOS. When the binding context is an ITreeViewModel, the model is cached, the label
 * binds to its CollapseExpandAllText, and clicks run its CollapseExpandAllCommand.
 */
using System;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.ViewModel.Other.TreeNode;
using Xamarin.Forms;

namespace Veldatix.Base.App.Controls
{
    public class TreeViewToolbarItem : ToolbarItem
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private ITreeViewModel _treeViewModel;

        public TreeViewToolbarItem()
        {
            Clicked += collapseExpandAll;
            IconImageSource = ImageSource.FromFile("collapseExpand.png");

            if (Device.RuntimePlatform == Device.iOS)
                Text = _res.ExpandTree;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Cached here so the click handler uses the latest context without casting it again. A
            // context of another type sets it to null and turns clicks into no-ops.
            _treeViewModel = BindingContext as ITreeViewModel;

            if (_treeViewModel != null)
            {
                // nameof yields just "CollapseExpandAllText", which is resolved as a path on the
                // binding context.
                SetBinding(MenuItem.TextProperty, new Binding(nameof(_treeViewModel.CollapseExpandAllText)));
            }
        }

        private void collapseExpandAll(object sender, EventArgs e)
        {
            _treeViewModel?.CollapseExpandAllCommand.Execute();
        }
    }
}
