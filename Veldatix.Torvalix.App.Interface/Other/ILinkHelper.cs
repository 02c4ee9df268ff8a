/*
 * Declares lookups over LinkedTo links: resolving the project id behind checklist copies, issues,
 * documents and document usages, and fetching linked entities.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Other
{
    public interface ILinkHelper
    {
        /// <summary>
        /// Each TryGetProjectId method returns a nullable Guid, so callers must handle a null
        /// result.
        /// </summary>
        Guid? TryGetProjectIdLinkedToChecklistCopy(Guid? checklistCopyId);
        Guid? TryGetProjectIdLinkedToIssue(Guid? issueId);
        Guid? TryGetProjectIdLinkedToDocument(Guid? documentId);
        Guid? TryGetProjectIdLinkedToDocumentUsage(Guid? documentUsageId);
        ModelBase TryGetLinkedToEntity(LinkedTo link);
        LinkedTo GetLinkedToContainingRegistrationDocuments(IList<LinkedTo> links);
        /// <summary>
        /// No parameter uses T, so the compiler cannot infer it and callers must state it
        /// explicitly; the result is a sequence of nullable ids.
        /// </summary>
        IEnumerable<Guid?> GetDeepEntityIdsByType<T>(ISystemId entity, bool includingDeliveries);

        /// <summary>
        /// Returns a HashSet of ProjectEntity, the same set type that the replicators'
        /// DeleteOrphans methods take.
        /// </summary>
        HashSet<ProjectEntity> GetLinkedToEntities();
        bool IsDescendantOfDelivery(LinkedTo link);
    }
}
