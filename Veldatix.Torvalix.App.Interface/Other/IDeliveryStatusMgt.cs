/*
 * Declares checks on a Delivery: an asynchronous yes-or-no on whether it can be signed, plus
 * synchronous checks on buyer signatures, finished checklist copies and finished issues.
 */
using System.Threading.Tasks;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Other
{
    public interface IDeliveryStatusMgt
    {
        Task<bool> CanDeliveryBeSigned(Delivery delivery);
        bool HasBuyerSignature(Delivery delivery);
        bool HasSecondBuyerSignature(Delivery delivery);
        bool AreAllChecklistCopiesFinished(Delivery delivery);
        bool AreAllIssuesFinished(Delivery delivery);
    }
}
