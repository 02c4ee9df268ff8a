/*
 * Tree node for an extension line that indents 20 units per depth level, so depth 3 gives 60. It
 * exposes a bindable description that is copied from the entity when the node is built.
 */
using Veldatix.Base.App.ViewModel.Other.TreeNode;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Interfaces.Other;

namespace Veldatix.Torvalix.App.ViewModel.Other
{
    public class ExtensionLineTreeNodeViewModel
        : TreeNodeViewModel<ExtensionLineViewModel>
    {
        private string _description;

        public ExtensionLineTreeNodeViewModel(ICommandFactory commandFactory)
            : base(commandFactory)
        {
        }

        public ExtensionLineTreeNodeViewModel(ExtensionLineViewModel extensionLineViewModel, ICommandFactory commandFactory)
            : base(extensionLineViewModel, commandFactory)
        {
            // This is a one-time snapshot: a null view model leaves Description null, and later
            // changes to the entity are not copied here.
            Description = extensionLineViewModel?.Entity.Description;
        }

        /// <summary>
        /// Reads the entity each time it is called and requires it to be a GeneratedExtensionLine,
        /// otherwise the cast throws.
        /// </summary>
        public override string SearchDescription => ((GeneratedExtensionLine)EntityViewModel.Entity).Description;

        public override double IndentWidth => Depth * 20;

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

    }
}
