/*
 * Describes a tree node that wraps an entity view model. It has a Guid id, a depth, a settable
 * parent, a child list, ancestor and descendant sequences, and expanded and visible flags. It also
 * carries a visibility-changed event and search, expand-all and collapse-all operations. Adding to
 * a child list returns a node.
 */
using System;
using System.Collections.Generic;

namespace Veldatix.Base.App.ViewModel.Interfaces.Other
{
    public interface ITreeNodeViewModel<T>
    {
        event EventHandler TreeNodeViewModelVisibilityChanged;

        Guid Id { get; }
        int Depth { get; }
        bool IsExpanded { get; set; }
        bool IsVisible { get; set; }
        T EntityViewModel { get; }
        ITreeNodeViewModel<T> Parent { get; set; }
        ITreeNodeViewModelList<T> Children { get; }
        IEnumerable<ITreeNodeViewModel<T>> Ancestors { get; }
        IEnumerable<ITreeNodeViewModel<T>> Descendants { get; }

        void VisualizeSearchedNodes(string searchPattern);

        void ExpandAll();

        void CollapseAll();
    }

    public interface ITreeNodeViewModelList<T> : IEnumerable<ITreeNodeViewModel<T>>
    {
        ITreeNodeViewModel<T> Add(ITreeNodeViewModel<T> node);
    }
}
