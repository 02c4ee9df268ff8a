/*
 * A bindable model that pairs one line object with a list of its comments. BecameDirty compares
 * both members with a snapshot by the != operator before deferring to OtherwiseBecameDirty.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    using System.Collections.Generic;
    using Base.App.Model.BaseClasses;
    using Prism.Mvvm;

    /// <summary>
    /// Generated Model Class: ExtensionLineComposite.
    /// </summary>
    public abstract class GeneratedExtensionLineComposite : ModelBase
    {
        private ExtensionLine _extensionLine;

        private IList<ExtensionLineComment> _comments;

        public ExtensionLine ExtensionLine
        {
            get => _extensionLine;
            set => SetProperty(ref _extensionLine, value);
        }

        public IList<ExtensionLineComment> Comments
        {
            get => _comments;
            set => SetProperty(ref _comments, value);
        }

        public override bool BecameDirty(ModelBase original)
        {
            var model = CastOrThrow<GeneratedExtensionLineComposite>(original);

            // Unless ExtensionLine defines its own == operator, this compares references, so edits
            // made inside the same line object are not detected here.
            if(ExtensionLine != model.ExtensionLine ) return true;
            // IList != is a reference comparison: assigning a new list with identical contents
            // marks the model dirty, while adding to or removing from the existing list does not.
            if(Comments != model.Comments ) return true;
            return OtherwiseBecameDirty(model);
        }
    }
}
