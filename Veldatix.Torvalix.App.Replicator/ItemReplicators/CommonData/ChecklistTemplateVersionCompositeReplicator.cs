/*
 * Rewrites checklist template versions and their lines from a common-data composite, but only
 * while the checklist-dependencies feature is off. The sibling version, line, comment and
 * dependency replicators save only while that feature is on, so for any one flag value only one of
 * these paths writes the version and line tables. SetCommonDataComposite stages the composites.
 * SaveToRepository then clears both tables, inserts each version, and links and inserts its lines.
 * It logs how many composites it wrote and drops them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Replicator.ItemReplicators;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Microsoft.AppCenter;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators.CommonData
{
    public class
        ChecklistTemplateVersionCompositeReplicator : CommonDataPullerBase<ChecklistTemplateVersion>,
            IChecklistTemplateVersionCompositeReplicator
    {
        private readonly IChecklistTemplateVersionRepository _checklistTemplateVersionRepository;
        private readonly IChecklistTemplateVersionLineRepository _checklistTemplateVersionLineRepository;
        private readonly IAppFeatureController _appFeatureController;
        /// <summary>
        /// Holds the composites from SetCommonDataComposite until a save. A save that gets past the
        /// empty check sets it back to null, so a second save without new data clears both tables
        /// and then stops at the empty check.
        /// </summary>
        private IEnumerable<ChecklistTemplateVersionComposite> _checklistTemplateVersionComposites;

        public override bool ShouldBeReplicated { get; set; } = true;

        public ChecklistTemplateVersionCompositeReplicator(IChecklistTemplateVersionRepository checklistTemplateVersionRepository, IChecklistTemplateVersionLineRepository checklistTemplateVersionLineRepository, ILoggerService loggerService, IAppFeatureController appFeatureController) : base(checklistTemplateVersionRepository, loggerService)
        {
            _checklistTemplateVersionRepository = checklistTemplateVersionRepository;
            _checklistTemplateVersionLineRepository = checklistTemplateVersionLineRepository;
            _appFeatureController = appFeatureController;
        }

        /// <summary>
        /// Uses the entity type name, "ChecklistTemplateVersion", unlike the sibling replicators,
        /// which report their own type names.
        /// </summary>
        public override string ItemsName => typeof(ChecklistTemplateVersion).Name;

        public override bool IsOptional => false;

        /// <summary>
        /// Finishes at once; all data arrives through SetCommonDataComposite.
        /// </summary>
        public override async Task PullAsync()
        {
            await Task.FromResult(true);
        }

        public override void SaveToRepository()
        {
            // Returns when the feature is on, which is the opposite test from the sibling
            // replicators. The tables are then left to those replicators.
            if (_appFeatureController.IsChecklistDependenciesAvailable())
            {
                return;
            }

            // Both tables are cleared before the input is checked, so a null or empty composite
            // list leaves them empty.
            _checklistTemplateVersionRepository.DeleteAll();
            _checklistTemplateVersionLineRepository.DeleteAll();

            if (_checklistTemplateVersionComposites.IsNullOrEmpty())
            {
                return;
            }

            foreach (var checklistTemplateVersionComposite in _checklistTemplateVersionComposites)
            {
                flushChecklistTemplateVersionComposite(checklistTemplateVersionComposite);
            }

            // Count() walks the sequence again after all inserts; the log is written only when at
            // least one composite was present.
            LoggerService.Log(new LogEvent(LogEventName.Quantity, new AdditionalInformation().AddMeasurement("quantity", _checklistTemplateVersionComposites.Count()).AddMessage("flushChecklistTemplateVersionComposites"), LogLevel.Verbose));
            _checklistTemplateVersionComposites = null;
        }

        public void SetCommonDataComposite(CommonDataComposite commonDataComposite)
        {
            _checklistTemplateVersionComposites = commonDataComposite.GeneratedCommonDataComposite
                .ChecklistTemplateVersionComposites;
        }

        /// <summary>
        /// Writes one version and its lines. The lines read the version's Idx only after Insert has
        /// run.
        /// </summary>
        private void flushChecklistTemplateVersionComposite(
            ChecklistTemplateVersionComposite checklistTemplateVersionComposite)
        {
            // Inserted with StrictCloudId before any line is changed, so the Idx copied onto the
            // lines is read after the insert.
            _checklistTemplateVersionRepository.Insert(checklistTemplateVersionComposite.ChecklistTemplateVersion,
                InsertOptions.StrictCloudId);

            // Each line is changed in place to point at its version; a null line collection throws
            // here, before anything for it is inserted.
            foreach (var line in checklistTemplateVersionComposite.ChecklistTemplateVersionLines)
            {
                line.ChecklistTemplateVersionIdx =
                    checklistTemplateVersionComposite.ChecklistTemplateVersion.Idx;
            }

            // Lines are inserted as one set after all of them carry the version's Idx.
            _checklistTemplateVersionLineRepository.InsertSet(
                checklistTemplateVersionComposite.ChecklistTemplateVersionLines);
        }
    }
}
