/*
 * Saves checklist template version line dependencies through the shared puller base, but only
 * while the checklist-dependencies feature is available. Records reach EntityList only through
 * SetCommonDataComposite, because PullAsync fetches nothing. A save therefore uses the last
 * composite that was staged.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Replicator.ItemReplicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators.CommonData
{
    public class ChecklistTemplateVersionLineDependencyReplicator :
        CommonDataPullerBase<ChecklistTemplateVersionLineDependency>,
        IChecklistTemplateVersionLineDependencyReplicator
    {
        private readonly IAppFeatureController _appFeatureController;

        public override bool ShouldBeReplicated { get; set; } = true;

        public ChecklistTemplateVersionLineDependencyReplicator(IChecklistTemplateVersionLineDependencyRepository checklistTemplateVersionLineDependencyRepository, ILoggerService loggerService, IAppFeatureController appFeatureController) : base(checklistTemplateVersionLineDependencyRepository, loggerService)
        {
            _appFeatureController = appFeatureController;
        }

        /// <summary>
        /// Reports the replicator's own type name rather than the entity type name.
        /// </summary>
        public override string ItemsName => typeof(ChecklistTemplateVersionLineDependencyReplicator).Name;
        public override bool IsOptional => false;

        /// <summary>
        /// Returns at once; dependencies are supplied through SetCommonDataComposite.
        /// </summary>
        public override async Task PullAsync()
        {
            await Task.FromResult(true);
        }

        public override void SaveToRepository()
        {
            // When the feature is unavailable, the save is skipped, and neither the stored
            // dependencies nor the staged list is touched.
            if (!_appFeatureController.IsChecklistDependenciesAvailable())
            {
                return;
            }

            base.SaveToRepository();
        }

        public void SetCommonDataComposite(CommonDataComposite commonDataComposite)
        {
            // Replaces EntityList with the composite's ChecklistTemplateVersionLineDependencies; a
            // null composite or generated part throws.
            EntityList = commonDataComposite.GeneratedCommonDataComposite.ChecklistTemplateVersionLineDependencies;
        }
    }
}
