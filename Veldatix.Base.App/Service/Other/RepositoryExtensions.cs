/*
 * Sets TransmissionStatus on entities and saves each one through Modify(entity, false), one entity
 * at a time.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Base.App.Service.Other
{
    public static class RepositoryExtensions
    {
        /// <summary>
        /// Calls the single-entity overload for each item, so every entity is modified separately
        /// with no batching.
        /// </summary>
        public static void UpdateTransmissionStatus<T>(this IRepository<T> repository, IEnumerable<T> entities,
            TransmissionStatus transmissionStatus) where T : ModelBase, ITransmissionStatus
        {
            foreach (var entity in entities)
            {
                repository.UpdateTransmissionStatus(entity, transmissionStatus);
            }
        }

        public static void UpdateTransmissionStatus<T>(this IRepository<T> repository, T entity,
            TransmissionStatus transmissionStatus) where T : ModelBase, ITransmissionStatus
        {
            // The status is set on the entity before Modify, so the saved entity carries the new
            // value.
            entity.TransmissionStatus = transmissionStatus;
            repository.Modify(entity, false);
        }
    }
}
