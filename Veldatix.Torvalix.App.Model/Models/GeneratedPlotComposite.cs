/*
 * Holds a plot together with its signature and its lists of related records as one change-tracked
 * model. Every property writes through SetProperty from ModelBase. BecameDirty compares each
 * member against an original copy and reports a change as soon as one differs, handing over to
 * OtherwiseBecameDirty only when all of them match.
 */
#region Logic section
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;
#endregion Logic section
namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Used to generate subtypes of PlotComposite. Can also be used as
    /// PlotComposite itself if wanted.
    /// </summary>
    public abstract class GeneratedPlotComposite
        : ModelBase
    {
        /// <summary>
        /// Used to generate subtypes of PlotComposite. Can also be used as
        /// PlotComposite itself if wanted.
        /// </summary>
        protected GeneratedPlotComposite() { }
        #region Generated fields
        /// <summary>
        /// Backing fields, written only through the property setters below so SetProperty sees
        /// every change.
        /// </summary>
        private Plot _plot;
        private TORVALIXSignature _signature;
        /// <summary>
        /// No list here has an initializer or is created in this class, so each list stays null
        /// until assigned and readers must check before iterating.
        /// </summary>
        private IList<PlotComment> _comments;
        private IList<DeliveryComposite> _deliveries;
        private IList<ChecklistCopyLinkComposite> _checklistCopyLinks;
        private IList<IssueLinkComposite> _issueLinks;
        private IList<SettlementLineComposite> _settlementLines;
        private IList<ExtensionLineComposite> _extensionLines;
        #endregion Generated fields

        #region Generated properties
        public Plot Plot
        {
            get => _plot;
            set => SetProperty(ref _plot, value);
        }
        public TORVALIXSignature Signature
        {
            get => _signature;
            set => SetProperty(ref _signature, value);
        }
        public IList<PlotComment> Comments
        {
            get => _comments;
            set => SetProperty(ref _comments, value);
        }
        public IList<DeliveryComposite> Deliveries
        {
            get => _deliveries;
            set => SetProperty(ref _deliveries, value);
        }
        public IList<ChecklistCopyLinkComposite> ChecklistCopyLinks
        {
            get => _checklistCopyLinks;
            set => SetProperty(ref _checklistCopyLinks, value);
        }
        public IList<IssueLinkComposite> IssueLinks
        {
            get => _issueLinks;
            set => SetProperty(ref _issueLinks, value);
        }
        public IList<SettlementLineComposite> SettlementLines
        {
            get => _settlementLines;
            set => SetProperty(ref _settlementLines, value);
        }
        public IList<ExtensionLineComposite> ExtensionLines
        {
            get => _extensionLines;
            set => SetProperty(ref _extensionLines, value);
        }
        #endregion Generated properties

        public override bool BecameDirty(ModelBase original)
        {
            // The original is narrowed to this type first so its members can be compared one by
            // one.
            GeneratedPlotComposite other = CastOrThrow<GeneratedPlotComposite>(original);
            if (Plot != other.Plot) return true;
            if (Signature != other.Signature) return true;
            // These operands are IList interfaces, so the comparison is by reference: adding or
            // removing items in the same list object counts as no change here, only assigning a
            // different list does.
            if (Comments != other.Comments) return true;
            if (Deliveries != other.Deliveries) return true;
            if (ChecklistCopyLinks != other.ChecklistCopyLinks) return true;
            if (IssueLinks != other.IssueLinks) return true;
            if (SettlementLines != other.SettlementLines) return true;
            if (ExtensionLines != other.ExtensionLines) return true;
            // Reached only when every member above matches; the cast original is passed on for the
            // remaining checks.
            return OtherwiseBecameDirty(other);
        }
    }
}
