/*
 * Declares a top-level replication entry point: asynchronous pulls of all projects, of one
 * project, and of a project's applications and GetOrders, plus synchronous posts keyed by nullable
 * ids.
 */
using System;
using System.Threading.Tasks;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IAppMainReplicator
    {
        Task PullProjectsAsync();
        Task PullProjectAsync(Project project);
        Task PullApplicationsAsync(Project project);
        Task PullGetOrdersAsync(Project project);

        void PostProject(Guid? projectId);
        void PostApplication(Guid? applicationId);
        /// <summary>
        /// CreateApplication is keyed by a purchase order id, not by an application id.
        /// </summary>
        void CreateApplication(Guid? purchaseOrderId);
        void AddExtraReceipt(ExtraReceipt extraReceipt);
        void PostGetOrder(Guid? getOrderId);

    }
}
