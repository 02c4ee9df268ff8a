/*
 * Writes application lines from an `ApplicationDataComposite` into the local repository and
 * reconciles them with the lines already stored. A project refresh first deletes the stored lines
 * that have no local modification. It then drops incoming lines whose `SystemId` matches a locally
 * modified line, so local edits survive, and inserts what is left. The flushes remove lines from
 * the composite's list itself, so callers see the reduced list afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using JetBrains.Annotations;
using Microsoft.AppCenter;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class ApplicationLineReplicator: IApplicationLineReplicator
    {
        private readonly IApplicationLineRepository _applicationLineRepository;
        private readonly ILoggerService _loggerService;

        public ApplicationLineReplicator(IApplicationLineRepository applicationLineRepository, ILoggerService loggerService)
        {
            _applicationLineRepository = applicationLineRepository;
            _loggerService = loggerService;
        }

        public void FlushApplicationLines(Guid? projectIdRefresh, ApplicationDataComposite applicationDataComposite)
        {
            // The logged quantity is the incoming count, taken before any duplicates are removed.
            var log = new LogEvent(
                LogEventName.Quantity,
                new AdditionalInformation()
                    .AddMeasurement("quantity", applicationDataComposite.ApplicationLines.Count)
                    .AddMessage("flushApplicationLines"),
                LogLevel.Verbose);
            _loggerService.Log(log);

            // Deletion has to run before `removeDuplicates`. Only lines with a status other than
            // `None` remain afterwards, and those are the ones compared against the incoming
            // lines.
            deleteModifiedNone(projectIdRefresh);
            removeDuplicates(projectIdRefresh, applicationDataComposite);
            _applicationLineRepository.InsertSet(applicationDataComposite.ApplicationLines);
        }
        
        /// <summary>
        /// Inserts every incoming line without comparing it to the stored lines.
        /// </summary>
        public void FlushApplicationLinesForSingleApplication(ApplicationDataComposite applicationDataComposite)
        {
            _applicationLineRepository.InsertSet(applicationDataComposite.ApplicationLines);
        }

        /// <summary>
        /// Example: stored lines for the application have SystemIds A and B and the incoming lines
        /// are A and C; A is dropped, so only C is inserted.
        /// </summary>
        public void FlushExtraReceipts(Guid? applicationId, ApplicationDataComposite applicationDataComposite)
        {
            foreach (var existingApplicationLine in 
                _applicationLineRepository.FindSet(x => x.ApplicationId == applicationId))
            {
                // `FirstOrDefault` removes only one incoming line per stored line, so a `SystemId`
                // that appears twice in the incoming list leaves one copy to be inserted.
                var line = applicationDataComposite.ApplicationLines.FirstOrDefault(x => x.SystemId == existingApplicationLine.SystemId);
                if (line != null)
                {
                    applicationDataComposite.ApplicationLines.Remove(line);
                }
            }
            _applicationLineRepository.InsertSet(applicationDataComposite.ApplicationLines);
        }

        public void DeleteOrphans(Guid? projectIdRefresh, DateTime lastModifiedBefore,
            HashSet<ProjectEntity> linkedToEntities)
        {
            // `ToList` loads the repository query before the `linkedToEntities` filter runs in
            // memory. A line is kept only if its `ApplicationId` matches no `EntityId` in the set.
            var applicationLines = _applicationLineRepository.FindSet(x => 
                    x.ProjectId == projectIdRefresh && x.LastModified < lastModifiedBefore)
                .ToList().Where(x => linkedToEntities.All(e => e.EntityId != x.ApplicationId)).ToList();
            foreach (var applicationLine in applicationLines
            )
            {
                // Changes the caller's set: the SystemIds of the lines being deleted are taken out
                // of it.
                linkedToEntities.RemoveWhere(e => e.EntityId == applicationLine.SystemId);
            }
            _applicationLineRepository.DeleteSet(applicationLines);
        }

        /// <summary>
        /// Deletes only lines with `ModificationStatus.None`; lines with local changes are kept for
        /// `removeDuplicates`.
        /// </summary>
        private void deleteModifiedNone(Guid? projectIdRefresh)
        {
            var applicationLines = _applicationLineRepository.FindSet(x => 
                x.ProjectId == projectIdRefresh && x.ModificationStatus == ModificationStatus.None).ToList();
            _applicationLineRepository.DeleteSet(applicationLines);
        }

        private void removeDuplicates(Guid? projectIdRefresh, ApplicationDataComposite applicationDataComposite)
        {
            // For each locally modified line, the incoming line with the same `SystemId` is
            // dropped so the server copy does not overwrite it.
            foreach (var modifiedApplicationLine in 
                _applicationLineRepository.FindSet(x => 
                    x.ProjectId == projectIdRefresh && x.ModificationStatus != ModificationStatus.None).ToList())
            {
                var line = applicationDataComposite.ApplicationLines.FirstOrDefault(x => x.SystemId == modifiedApplicationLine.SystemId);
                if (line != null)
                {
                    applicationDataComposite.ApplicationLines.Remove(line);
                }
            }
        }
    }
}
