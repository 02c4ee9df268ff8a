/*
 * Models a node of a tree shown in a view. Each node wraps an optional entity view model and owns
 * a child list that sets each added child's Parent. Depth, root status, ancestors and descendants
 * come from walking Parent and Children links. Expanding and collapsing set the children's
 * IsVisible, and each visibility change raises TreeNodeViewModelVisibilityChanged. Tapping a node
 * with children toggles it, a search pass reveals matching leaves with their ancestors, and
 * subclasses supply the search text and indent width.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Prism.Commands;
using Prism.Mvvm;

namespace Veldatix.Base.App.ViewModel.Other.TreeNode
{
    public abstract class TreeNodeViewModel<TEntityViewModel> : BindableBase, ITreeNodeViewModel<TEntityViewModel>
        where TEntityViewModel : class
    {
        public event EventHandler TreeNodeViewModelVisibilityChanged;

        public abstract string SearchDescription { get; }
        public abstract double IndentWidth { get; }


        private bool _isVisible = true;
        private bool _isExpanded = true;

        /// <summary>
        /// Creates a node whose EntityViewModel is null.
        /// </summary>
        protected TreeNodeViewModel(ICommandFactory commandFactory) : this(null, commandFactory)
        {
        }

        protected TreeNodeViewModel(TEntityViewModel entityViewModel, ICommandFactory commandFactory)
        {
            EntityViewModel = entityViewModel;

            // The list keeps a reference to this node, so nodes added through it get Parent set to
            // this node.
            Children = new TreeNodeViewModelList<TEntityViewModel>(this);
            Tapped = commandFactory.CreateCommand(nameof(Tapped), NodeSelected);
        }


        public DelegateCommand Tapped { get; }

        public TEntityViewModel EntityViewModel { get; }
        public ITreeNodeViewModel<TEntityViewModel> Parent { get; set; }
        public ITreeNodeViewModelList<TEntityViewModel> Children { get; }

        /// <summary>
        /// Yields the parent first, then its ancestors up to the root; for a node at depth 3 the
        /// order is depth 2, 1, 0.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ITreeNodeViewModel<TEntityViewModel>> Ancestors
        {
            get
            {
                if (Parent == null)
                {
                    yield break;
                }

                yield return Parent;

                foreach (var ancestor in Parent.Ancestors)
                {
                    yield return ancestor;
                }
            }
        }

        /// <summary>
        /// Depth-first pre-order: each child comes before its own descendants, so child A (with
        /// child A1) followed by child B yields A, A1, B.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ITreeNodeViewModel<TEntityViewModel>> Descendants
        {
            get
            {
                foreach (var child in Children)
                {
                    yield return child;

                    foreach (var childDescendant in child.Descendants)
                    {
                        yield return childDescendant;
                    }
                }
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            // The equality check keeps the visibility event from firing when nothing changes,
            // since SetProperty only skips its own notification.
            set
            {
                if (_isVisible == value)
                {
                    return;
                }

                SetProperty(ref _isVisible, value);
                onTreeNodeViewModelVisibilityChanged();
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }

                SetProperty(ref _isExpanded, value);
            }
        }

        /// <summary>
        /// Counts Parent links recursively: a root is 0, its child 1, a grandchild 2.
        /// </summary>
        public int Depth => Parent != null ? Parent.Depth + 1 : 0;
        public Guid Id { get; set; }
        public bool IsRoot => Parent == null;
        public bool HasChildren => Children.Any();

        public void Expand()
        {
            foreach (var child in Children)
            {
                child.IsVisible = true;
            }

            IsExpanded = true;
        }

        /// <summary>
        /// Hides only direct children; grandchildren keep their IsVisible and IsExpanded values, so
        /// a later Expand finds that deeper state unchanged.
        /// </summary>
        public void Collapse()
        {
            foreach (var child in Children)
            {
                child.IsVisible = false;
            }

            IsExpanded = false;
        }

        public void ExpandAll()
        {
            foreach (var child in Children)
            {
                child.IsVisible = true;
                child.ExpandAll();
            }

            IsExpanded = true;
        }

        /// <summary>
        /// Recurses before hiding each child, so the deepest nodes change first and every
        /// descendant ends hidden and collapsed.
        /// </summary>
        public void CollapseAll()
        {
            foreach (var child in Children)
            {
                child.CollapseAll();
                child.IsVisible = false;
            }

            IsExpanded = false;
        }

        /// <summary>
        /// Only leaves are tested. A matching leaf makes its ancestors visible from the root down,
        /// then itself. Nodes that do not match are never hidden here and keep whatever visibility
        /// they had.
        /// </summary>
        public void VisualizeSearchedNodes(string searchPattern)
        {
            if (IsLeave())
            {
                if (MatchSearchPattern(searchPattern))
                {
                    foreach (var ancestor in Ancestors.Reverse())
                    {
                        ancestor.IsVisible = true;
                    }

                    IsVisible = true;
                }

                return;
            }

            foreach (var child in Children)
            {
                child.VisualizeSearchedNodes(searchPattern);
            }
        }

        protected virtual bool IsLeave()
        {
            return !HasChildren;
        }

        protected virtual bool MatchSearchPattern(string searchPattern)
        {
            // The description is lower-cased but the pattern is used as given, so "abc" matches
            // "ABC" while "ABC" does not.
            return SearchDescription.ToLower().Contains(searchPattern);
        }

        protected virtual void NodeSelected() => toggleCollapsedExpanded();

        /// <summary>
        /// Leaves ignore taps. Collapsing hides the whole subtree, bracketed by VisibilityEventArgs
        /// with Start true and then false, so listeners can tell one bulk change from the many
        /// per-node events inside it. Expanding opens only one level.
        /// </summary>
        private void toggleCollapsedExpanded()
        {
            if (!HasChildren)
            {
                return;
            }

            if (IsExpanded)
            {
                TreeNodeViewModelVisibilityChanged?.Invoke(this, new VisibilityEventArgs {Start = true});
                CollapseAll();
                TreeNodeViewModelVisibilityChanged?.Invoke(this, new VisibilityEventArgs {Start = false});
            }
            else
            {
                Expand();
            }
        }

        private void onTreeNodeViewModelVisibilityChanged()
        {
            TreeNodeViewModelVisibilityChanged?.Invoke(this, EventArgs.Empty);
        }

    }

    /// <summary>
    /// Marks the start (true) and end (false) of a bulk collapse raised through
    /// TreeNodeViewModelVisibilityChanged.
    /// </summary>
    public class VisibilityEventArgs : EventArgs
    {
        public bool Start { get; set; }
    }
}
