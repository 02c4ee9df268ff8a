/*
 * Keeps a flat, bindable list that mirrors the visible nodes of a tree, for display in a ListView.
 * Full rebuilds happen on reload, on expand-all and collapse-all, and on search. Between rebuilds,
 * per-node visibility events patch the list by removing nodes or inserting them at computed
 * positions. Bulk operations detach the visibility handler from every descendant while they change
 * flags, so the per-node patching does not fight the rebuild that follows. On iOS, removals are
 * collected between a start and an end event and applied together, after which the list scrolls
 * back to the node that began the change.
 */
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Veldatix.Base.App.ViewModel.Other.TreeNode
{
    public abstract class TreeViewModelBase<TEntityViewModel> : BindableBase, ITreeViewModel
    {
        #region Fields

        private ITreeNodeViewModel<TEntityViewModel> _rootTreeNodeViewModel;
        /// <summary>
        /// The node whose visibility event opened the current batch. It is cleared once the batch
        /// has been flushed.
        /// </summary>
        private ITreeNodeViewModel<TEntityViewModel> _visibilityStarter;
        private readonly IDeviceService _deviceService;
        private string _searchFilter;
        private string _searchPlaceholder;
        private ListView _listView;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        /// <summary>
        /// Ids of nodes hidden during a batch, removed from the list in one step when the batch
        /// ends.
        /// </summary>
        private readonly HashSet<Guid> _collapseCache = new HashSet<Guid>();

        #endregion

        /// <summary>
        /// Holds the root first and then descendants in the order Descendants yields them. It stays
        /// empty when no root is loaded or the root has no children.
        /// </summary>
        public RangeObservableCollection<ITreeNodeViewModel<TEntityViewModel>> TreeNodeViewModels { get; } = new RangeObservableCollection<ITreeNodeViewModel<TEntityViewModel>>();

        protected TreeViewModelBase(ICommandFactory commandFactory, IDeviceService deviceService)
        {
            // Built from a method group, so the command's name and path come from this method and
            // the concrete view model type.
            CollapseExpandAllCommand = commandFactory.CreateCommand(toggleCollapsedExpandedAll);

            SearchPlaceholder = _res.Search;

            this._deviceService = deviceService;
        }

        #region Commands

        public DelegateCommand CollapseExpandAllCommand { get; }

        #endregion

        #region Properties

        /// <summary>
        /// Shows the collapse text while the root is expanded and the expand text otherwise. Change
        /// notification for it is raised only after a toggle.
        /// </summary>
        public string CollapseExpandAllText
        {
            get
            {
                if (_rootTreeNodeViewModel == null)
                {
                    return string.Empty;
                }

                return _rootTreeNodeViewModel.IsExpanded ? _res.CollapseTree : _res.ExpandTree;
            }
        }

        public string SearchPlaceholder
        {
            get { return _searchPlaceholder; }
            set
            {
                SetProperty(ref _searchPlaceholder, value);
            }
        }

        public string SearchFilter
        {
            get { return _searchFilter; }
            set
            {
                // While no tree is loaded, a new value is neither stored nor applied. Clearing the
                // filter restores the fully expanded tree.
                if (_searchFilter == value || _rootTreeNodeViewModel == null)
                {
                    return;
                }

                SetProperty(ref _searchFilter, value);

                if (!string.IsNullOrEmpty(value))
                {
                    VisualizeSearchedNodes(value);
                }
                else
                {
                    expandAll();
                }
            }
        }

        #endregion

        public void SetListView(ListView listView)
        {
            _listView = listView;
        }

        /// <summary>
        /// Rebuilds the list with every descendant, whatever their IsVisible flags. Subclasses
        /// subscribe nodes through SetVisibilityChangedHandler.
        /// </summary>
        public void ReloadTree(ITreeNodeViewModel<TEntityViewModel> rootTreeNodeViewModel)
        {
            _rootTreeNodeViewModel = rootTreeNodeViewModel;

            reAddTreeViewModels(true);
        }

        protected void SetVisibilityChangedHandler(ITreeNodeViewModel<TEntityViewModel> treeNodeViewModel)
        {
            treeNodeViewModel.TreeNodeViewModelVisibilityChanged += onTreeNodeViewModelVisibilityChanged;
        }

        /// <summary>
        /// Hides and collapses every descendant, then lets the root mark the matches for the
        /// lower-cased pattern, then rebuilds the list from the nodes left visible. The root is
        /// listed only if it has children.
        /// </summary>
        protected void VisualizeSearchedNodes(string searchPattern)
        {
            foreach (var treeNodeViewModel in _rootTreeNodeViewModel.Descendants)
            {
                // Detached so that these resets do not trigger incremental removals from the list.
                treeNodeViewModel.TreeNodeViewModelVisibilityChanged -= onTreeNodeViewModelVisibilityChanged;
                treeNodeViewModel.IsVisible = false;
                treeNodeViewModel.IsExpanded = false;
            }

            _rootTreeNodeViewModel.VisualizeSearchedNodes(searchPattern.ToLower());

            foreach (var treeNodeViewModel in _rootTreeNodeViewModel.Descendants)
            {
                treeNodeViewModel.TreeNodeViewModelVisibilityChanged += onTreeNodeViewModelVisibilityChanged;
            }

            TreeNodeViewModels.Clear();

            if (_rootTreeNodeViewModel.Children.Any())
            {
                TreeNodeViewModels.Add(_rootTreeNodeViewModel);

                TreeNodeViewModels.AddRange(_rootTreeNodeViewModel.Descendants
                    .Where(x => x.IsVisible));
            }
        }

        /// <summary>
        /// Uses the root's IsExpanded state to decide the direction; it does nothing when no tree
        /// is loaded.
        /// </summary>
        private void toggleCollapsedExpandedAll()
        {
            if (_rootTreeNodeViewModel == null)
            {
                return;
            }

            if (_rootTreeNodeViewModel.IsExpanded)
            {
                collapseAll();
            }
            else
            {
                expandAll();
            }

            RaisePropertyChanged(nameof(CollapseExpandAllText));
        }

        private void expandAll()
        {
            setDescendantsProperties(_rootTreeNodeViewModel, true, true);
            _rootTreeNodeViewModel.IsExpanded = true;

            reAddTreeViewModels(true);
        }

        /// <summary>
        /// After this the list holds only the root.
        /// </summary>
        private void collapseAll()
        {
            setDescendantsProperties(_rootTreeNodeViewModel, false, false);
            _rootTreeNodeViewModel.IsExpanded = false;

            reAddTreeViewModels(false);
        }

        /// <summary>
        /// Each node's handler is removed before its flags change and added back afterwards. A node
        /// that had been subscribed at most once ends up subscribed exactly once.
        /// </summary>
        private void setDescendantsProperties(ITreeNodeViewModel<TEntityViewModel> viewModel, bool isVisible, bool isExpanded)
        {
            foreach (var treeNodeViewModel in viewModel.Descendants)
            {
                treeNodeViewModel.TreeNodeViewModelVisibilityChanged -= onTreeNodeViewModelVisibilityChanged;
                treeNodeViewModel.IsVisible = isVisible;
                treeNodeViewModel.IsExpanded = isExpanded;
                treeNodeViewModel.TreeNodeViewModelVisibilityChanged += onTreeNodeViewModelVisibilityChanged;
            }
        }

        /// <summary>
        /// Clearing comes first, so a missing root leaves an empty list.
        /// </summary>
        private void reAddTreeViewModels(bool includeDescendants)
        {
            TreeNodeViewModels.Clear();

            if (_rootTreeNodeViewModel == null)
            {
                return;
            }

            if (_rootTreeNodeViewModel.Children.Any())
            {
                TreeNodeViewModels.Add(_rootTreeNodeViewModel);

                if (includeDescendants)
                {
                    TreeNodeViewModels.AddRange(_rootTreeNodeViewModel.Descendants);
                }
            }
        }

        private void onTreeNodeViewModelVisibilityChanged(object sender, EventArgs e)
        {
            if (!(sender is ITreeNodeViewModel<TEntityViewModel> node))
            {
                return;
            }

            //On iOS, scrolling is buggy when nodes are removed one by one (the list view automatically
            //scrolls to the root node), so collapsed nodes are removed together and the list is scrolled back
            if (e is VisibilityEventArgs visibilityEventArgs && _deviceService.DeviceRuntimePlatform == Device.iOS)
            {
                if (visibilityEventArgs.Start)
                {
                    _visibilityStarter = node;
                    _collapseCache.Clear();
                    return;
                }

                // Materialised with ToList before RemoveRange, so the list is not modified while
                // it is being enumerated.
                var itemsToRemove = TreeNodeViewModels.Where(x => _collapseCache.Contains(x.Id)).ToList();
                TreeNodeViewModels.RemoveRange(itemsToRemove);
                _collapseCache.Clear();
                _listView?.ScrollTo(_visibilityStarter, ScrollToPosition.Start, true);
                _visibilityStarter = null;
            }
            else
            {
                //removing
                if (!node.IsVisible && TreeNodeViewModels.Contains(node))
                {
                    // Without a batch starter or a ListView to scroll, a hidden node is removed at
                    // once; otherwise its Id waits in the cache.
                    if (_visibilityStarter == null || _listView == null)
                    {
                        TreeNodeViewModels.Remove(x => x.Id == node.Id);
                    }
                    else
                    {
                        _collapseCache.Add(node.Id);
                    }
                }

                //adding
                if (node.IsVisible && TreeNodeViewModels.Any() && !TreeNodeViewModels.Contains(node))
                {
                    // A node without a parent goes to the top.
                    int destinationIndex = 0;

                    if (node.Parent != null)
                    {
                        // Picks the last visible sibling among all of the parent's children, other
                        // than the node itself. The node is then placed after that sibling's
                        // visible subtree: a sibling at index 4 with 2 visible descendants puts
                        // the node at index 7.
                        var lastChild = node.Parent.Children.LastOrDefault(x => x.IsVisible && x.Id != node.Id);

                        if (lastChild != null)
                        {
                            destinationIndex = TreeNodeViewModels.IndexOf(lastChild)
                                               + lastChild.Descendants.Count(x => x.IsVisible)
                                               + 1;
                        }
                        else
                        {
                            // When there is no visible sibling, the node goes directly below its
                            // parent. If the parent is not in the list, IndexOf returns -1 and the
                            // node is inserted at index 0.
                            destinationIndex = TreeNodeViewModels.IndexOf(node.Parent)
                                               + 1;
                        }
                    }

                    TreeNodeViewModels.Insert(destinationIndex, node);
                }
            }
        }
    }
}
