#region Logic section
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Models;
using Microsoft.Extensions.DependencyInjection;
using Prism.Events;
using Xamarin.Forms;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of SettlementLineComposite. Can also be used as
    /// SettlementLineComposite itself if wanted.
    /// </summary>
    public abstract class GeneratedSettlementLineComposite
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of SettlementLineComposite. Can also be used as
        /// SettlementLineComposite itself if wanted.
        /// </summary>
        protected GeneratedSettlementLineComposite() { }
        #region Generated fields
        private SettlementLine _settlementLine;
        private IList<SettlementLineComment> _comments;
        #endregion Generated fields

        #region Generated properties
        public SettlementLine SettlementLine
        {
            get => _settlementLine;
            set => SetProperty(ref _settlementLine, value);
        }
        public IList<SettlementLineComment> Comments
        {
            get => _comments;
            set => SetProperty(ref _comments, value);
        }
        #endregion Generated properties

        /// <summary>
        /// Returns true at the first field that differs from original. OtherwiseBecameDirty is only
        /// reached when every field here matches, so checks for any further fields belong there.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            GeneratedSettlementLineComposite other = CastOrThrow<GeneratedSettlementLineComposite>(original);
            if (SettlementLine != other.SettlementLine) return true;
            // Comments is typed as IList, so this compares list references. Swapping in a new list
            // counts as a change; adding to or editing the same list does not.
            if (Comments != other.Comments) return true;
            return OtherwiseBecameDirty(other);
        }
    }
}
