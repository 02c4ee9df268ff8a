/*
 * Extends IDataPuller with an asynchronous pull of one Project and a synchronous post keyed by a
 * nullable project id.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IProjectReplicator : IDataPuller
    {
        Task PullAsync(Project project);
        void Post(Guid? projectId);
    }
}
