/*
 * A tree view's collapse-or-expand-all command and its label, plus a method that hands it a
 * Xamarin.Forms ListView.
 */
using Prism.Commands;
using Xamarin.Forms;

namespace Veldatix.Base.App.ViewModel.Other.TreeNode
{
    public interface ITreeViewModel
    {
        string CollapseExpandAllText { get; }

        DelegateCommand CollapseExpandAllCommand { get; }

        void SetListView(ListView listView);
    }
}
