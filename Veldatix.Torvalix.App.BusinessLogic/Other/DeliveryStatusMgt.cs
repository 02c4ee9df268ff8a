/*
 * Decides whether a delivery may be signed. CanDeliveryBeSigned runs its checks in a fixed order,
 * and at the first one that fails it shows an alert through the dialog service and returns false.
 * The public helpers answer the individual questions. Signature presence is looked up in the
 * signature repository by the delivery's signature ids. Checklist copies and issues are found
 * through the link helper, then loaded from their repositories so their status can be checked.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.AppModel;
using Prism.Services;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using System.Threading.Tasks;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Torvalix.App.BusinessLogic.Other
{
    public class DeliveryStatusMgt : IDeliveryStatusMgt
    {
        private readonly IDeliveryRepository _deliveryRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IIssueRepository _issueRepository;
        private readonly ISignatureRepository _signatureRepository;
        private readonly ILinkHelper _linkHelper;
        private readonly IPageDialogService _pageDialogService;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public DeliveryStatusMgt(IDeliveryRepository deliveryRepository, IPlotRepository plotRepository, IChecklistCopyRepository checklistCopyRepository, IIssueRepository issueRepository, ISignatureRepository signatureRepository, ILinkHelper linkHelper, IPageDialogService pageDialogService)
        {
            _deliveryRepository = deliveryRepository;
            _plotRepository = plotRepository;
            _checklistCopyRepository = checklistCopyRepository;
            _issueRepository = issueRepository;
            _signatureRepository = signatureRepository;
            _linkHelper = linkHelper;
            _pageDialogService = pageDialogService;
        }

        public async Task<bool> CanDeliveryBeSigned(Delivery delivery)
        {
            // For every delivery, all linked checklist copies must be finished before anything
            // else is checked.
            if (!AreAllChecklistCopiesFinished(delivery))
            {
                await _pageDialogService.DisplayAlertAsync(_res.Delivery, _res.msgChecklistHasNotBeenFinished, _res.OK);
                return false;
            }

            // For a final delivery, all deliveries of the same plot are checked. The loop stops at
            // the first blocking delivery, so at most one alert is shown.
            if (delivery.FinalDelivery)
            {
                var plot = _plotRepository.GetById(delivery.PlotId);
                var deliveries = _deliveryRepository.FindSet(x => x.PlotId == plot.SystemId).ToList();
                foreach (var d in deliveries)
                {
                    // Another delivery without either buyer signature blocks signing, and the
                    // message names it by its No. The else branch runs for the current delivery
                    // and for the signed ones, so every delivery of the plot, this one included,
                    // must have all its linked issues completed. Example: a plot with this final
                    // delivery and one signed delivery whose issues are completed passes, provided
                    // this delivery's issues are completed too.
                    if (d.SystemId != delivery.SystemId && !HasBuyerSignature(d) && !HasSecondBuyerSignature(d))
                    {
                        await _pageDialogService.DisplayAlertAsync(_res.Delivery, string.Format(_res.msgDeliveryHasNotYetBeenSigned, d.No), _res.OK);
                        return false;
                    }
                    else if (!AreAllIssuesFinished(d))
                    {
                        await _pageDialogService.DisplayAlertAsync(_res.Delivery, _res.msgNotAllIssuesHaveBeenFinished, _res.OK);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// True when any stored signature has a ParentId equal to the delivery's BuyerSignatureId.
        /// The second-buyer check below works the same way with SecondBuyerSignatureId.
        /// </summary>
        public bool HasBuyerSignature(Delivery delivery)
        {
            return _signatureRepository.Exists(x => x.ParentId == delivery.BuyerSignatureId);
        }

        public bool HasSecondBuyerSignature(Delivery delivery)
        {
            return _signatureRepository.Exists(x => x.ParentId == delivery.SecondBuyerSignatureId);
        }

        /// <summary>
        /// Loads the linked checklist copies by SystemId and returns true when none of them has a
        /// status other than Finished, that is, when the filtered set is empty.
        /// </summary>
        public bool AreAllChecklistCopiesFinished(Delivery delivery)
        {
            var checklistCopyIds = _linkHelper.GetDeepEntityIdsByType<ChecklistCopy>(delivery, true);
            return _checklistCopyRepository.FindSetByField<ChecklistCopy, Guid?>("SystemId", checklistCopyIds).Where(x => x.Status != ChecklistCopyStatusType.Finished).IsNullOrEmpty();
        }

        /// <summary>
        /// Follows the same pattern for issues, where Completed is the status that counts as done.
        /// </summary>
        public bool AreAllIssuesFinished(Delivery delivery)
        {
            var issueCopyIds = _linkHelper.GetDeepEntityIdsByType<Issue>(delivery, true);
            return _issueRepository.FindSetByField<Issue, Guid?>("SystemId", issueCopyIds).Where(x => x.Status != IssueStatusType.Completed).IsNullOrEmpty();
        }
    }
}
