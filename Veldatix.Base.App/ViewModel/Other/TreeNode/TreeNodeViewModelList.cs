/*
 * A List of tree nodes tied to a parent node: its Add sets each added node's Parent to that node,
 * appends the node and raises PropertyChanged for Count.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Veldatix.Base.App.ViewModel.Interfaces.Other;

namespace Veldatix.Base.App.ViewModel.Other.TreeNode
{
    public class TreeNodeViewModelList<T> : List<ITreeNodeViewModel<T>>, ITreeNodeViewModelList<T>
    {
        public TreeNodeViewModelList(ITreeNodeViewModel<T> parent)
        {
            Parent = parent;
        }

        public ITreeNodeViewModel<T> Parent { get; }

        /// <summary>
        /// Hides List.Add with new, so a call through a plain List reference skips setting Parent
        /// and the event. Returns the same node it was given.
        /// </summary>
        public new ITreeNodeViewModel<T> Add(ITreeNodeViewModel<T> node)
        {
            node.Parent = Parent;
            base.Add(node);
            OnPropertyChanged(nameof(Count));

            return node;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
