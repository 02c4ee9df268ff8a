/*
 * Saves checklist template version lines and keeps their attached documents in step, only while
 * the checklist-dependencies feature is available. SetCommonDataComposite stages the lines as
 * EntityList and keeps the whole composite for the document step. A save first runs the base save
 * and then hands the composite to the document replicator. The document replicator flushes
 * documents whose parent type is a template version line and deletes documents the composite does
 * not hold.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Replicator.ItemReplicators;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.Interface.Repositories;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators.CommonData
{
    public class ChecklistTemplateVersionLineReplicator : CommonDataPullerBase<ChecklistTemplateVersionLine>, IChecklistTemplateVersionLineReplicator
    {
        private readonly IDocumentReplicator _documentReplicator;
        private readonly IAppFeatureController _appFeatureController;
        /// <summary>
        /// Whole composite kept for the document replicator; it stays null until
        /// SetCommonDataComposite has been called.
        /// </summary>
        private CommonDataComposite _commonDataComposite;

        public override bool ShouldBeReplicated { get; set; } = true;

        public ChecklistTemplateVersionLineReplicator(IChecklistTemplateVersionLineRepository checklistTemplateVersionLineRepository, ILoggerService loggerService, IDocumentReplicator documentReplicator, IAppFeatureController appFeatureController) : base(checklistTemplateVersionLineRepository, loggerService)
        {
            _documentReplicator = documentReplicator;
            _appFeatureController = appFeatureController;
        }

        public override string ItemsName => typeof(ChecklistTemplateVersionLineReplicator).Name;
        public override bool IsOptional => false;

        /// <summary>
        /// Completes immediately; lines and documents come from SetCommonDataComposite.
        /// </summary>
        public override async Task PullAsync()
        {
            await Task.FromResult(true);
        }

        public override void SaveToRepository()
        {
            if (!_appFeatureController.IsChecklistDependenciesAvailable())
            {
                // With the feature unavailable, neither lines nor documents are written or
                // deleted.
                return;
            }

            // Lines are saved before the documents, which are flushed afterwards under the line
            // parent type.
            base.SaveToRepository();

            _documentReplicator.FlushDocuments(_commonDataComposite, DocumentParentType.ChecklistTemplateVersionLine);
            // Runs after the flush and removes stored documents that the same composite does not
            // hold.
            _documentReplicator.DeleteDocumentsNotCommonDataComposite(_commonDataComposite);
        }

        public void SetCommonDataComposite(CommonDataComposite commonDataComposite)
        {
            EntityList = commonDataComposite.GeneratedCommonDataComposite.ChecklistTemplateVersionLines;
            // Both the lines and the composite come from the same call, so the save uses them
            // together.
            _commonDataComposite = commonDataComposite;
        }
    }
}
