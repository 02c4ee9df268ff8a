/*
 * Declares document replication across three composite sources (project, GetOrder and common
 * data). For each source it can flush documents under a DocumentParentType and delete documents
 * missing from that composite; it also deletes orphans, sets source fields and posts documents.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Model.Models;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IDocumentReplicator
    {
        /// <summary>
        /// The three FlushDocuments overloads are chosen at compile time by composite type, so a
        /// literal null argument is ambiguous and needs a cast.
        /// </summary>
        void FlushDocuments(
            ProjectDataComposite projectDataComposite,
            DocumentParentType documentParentType);

        void FlushDocuments(
            GetOrderDataComposite getOrderDataComposite,
            DocumentParentType documentParentType);

        void FlushDocuments(
            CommonDataComposite commonDataComposite,
            DocumentParentType documentParentType);

        /// <summary>
        /// The project and GetOrder deletions take a nullable project id and the linked-to entity
        /// set; the common-data variant takes only its composite.
        /// </summary>
        void DeleteDocumentsNotProjectDataComposite(
            Guid? projectIdRefresh, 
            ProjectDataComposite projectDataComposite,
            HashSet<ProjectEntity> linkedToEntities);


        void DeleteDocumentsNotGetOrderDataComposite(
            Guid? projectIdRefresh,
            GetOrderDataComposite getOrderDataComposite,
            HashSet<ProjectEntity> linkedToEntities);

        void DeleteDocumentsNotCommonDataComposite(
            CommonDataComposite commonDataComposite);

        void DeleteOrphans(
            HashSet<ProjectEntity> linkedToEntities);

        /// <summary>
        /// Sets a Document's source fields from an AppPageType and a nullable project id.
        /// </summary>
        void SetDocumentSourceFields(
            Document document, AppPageType appPageType, Guid? projectId);

        /// <summary>
        /// Post is overloaded for Project and GetOrder, so each parent kind is posted through its
        /// own call.
        /// </summary>
        void Post(Project project);
        void Post(GetOrder getOrder);
    }
}
