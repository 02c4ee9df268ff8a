/*
 * Pairs a project id with an entity id as an immutable value, with equality and hashing on both
 * ids, so it fits as a set or dictionary key.
 */
using System;

namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>An entity of a project, by id: equal when both ids are.</summary>
    public sealed class ProjectEntity : IEquatable<ProjectEntity>
    {
        public ProjectEntity(Guid? projectId, Guid? entityId)
        {
            ProjectId = projectId;
            EntityId = entityId;
        }

        public Guid? ProjectId { get; }

        public Guid? EntityId { get; }

        /// <summary>
        /// Null ids compare equal to null, so two pairs of null ids are equal.
        /// </summary>
        public bool Equals(ProjectEntity other) => other != null && ProjectId == other.ProjectId && EntityId == other.EntityId;

        public override bool Equals(object obj) => Equals(obj as ProjectEntity);

        public override int GetHashCode() => HashCode.Combine(ProjectId, EntityId);
    }
}
