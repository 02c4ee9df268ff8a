/*
 * Cascades the deletion of a get order to its children. It deletes the order lines whose
 * GetOrderId matches the order's SystemId, then hands the order to the document parent deleter,
 * which unlinks its documents under the GetOrder parent type.
 */
using System.Linq;
using Veldatix.Base.App.Repository.CascadingDeleters;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.CascadingDeleters
{
    /// <summary>
    /// Deletes what belongs to a get order: its lines and its documents.
    /// </summary>
    public class GetOrderDeleter : IChildrenDeleter<GetOrder>
    {
        private readonly IGetOrderLineRepository _getOrderLineRepository;
        private readonly IDocumentParentDeleter<GetOrder> _documentParentDeleter;

        public GetOrderDeleter(IGetOrderLineRepository getOrderLineRepository, IDocumentParentDeleter<GetOrder> documentParentDeleter)
        {
            _getOrderLineRepository = getOrderLineRepository;
            _documentParentDeleter = documentParentDeleter;
        }

        public void DeleteChildren(GetOrder getOrder)
        {
            // The matching lines are listed with ToList before DeleteSet receives them, so the set
            // is fixed before anything is deleted. An order with no lines passes an empty list.
            _getOrderLineRepository.DeleteSet(_getOrderLineRepository.FindSet(x => x.GetOrderId == getOrder.SystemId).ToList());
            _documentParentDeleter.DeleteLinkedDocuments(DocumentParentType.GetOrder, getOrder);
        }
    }
}
