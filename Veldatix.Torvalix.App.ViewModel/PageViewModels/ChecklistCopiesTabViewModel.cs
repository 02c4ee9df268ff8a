/*
 * Backs the checklist copies tab for one linked item, given by project, link type and linked id.
 * It passes the shared repositories and services to ChecklistCopiesPageViewModelBase and stores
 * the link, the signer values and the editability on it. The add button is hidden when the link
 * helper reports the linked item as a descendant of a delivery. For issue-linked lists,
 * editability is worked out again from the issue's status each time the page appears, before the
 * base appearance logic runs.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Base.Shared.Model.Enums;
using Prism.Navigation;
using Veldatix.Torvalix.App.Model.Enums;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopiesTabViewModel : ChecklistCopiesPageViewModelBase
    {
        /// <summary>
        /// Resolved only in OnPageAppearing and only for issue links, so tabs linked to anything
        /// else never create the issue repository.
        /// </summary>
        private readonly Lazy<IIssueRepository> _issueRepository;

        public ChecklistCopiesTabViewModel(
            IViewModelEssentials viewModelEssentials, 
            INavigationService navigationService,
            IChecklistCopyLinkRepository checklistCopyLinkRepository, 
            IDeletedChecklistCopyLinkRepository deletedChecklistCopyLinkRepository,
            IChecklistCopyRepository checklistCopyRepository, 
            IChecklistRepository checklistRepository, 
            Lazy<IIssueRepository> issueRepository,
            IUserSettingsRepository userSettingsRepository, 
            ILinkHelper linkHelper, 
            IChecklistCopyViewModelFactory checklistCopyViewModelFactory,
            IChecklistFilterService checklistFilterService,
            IEventSubscriber eventSubscriber,
            Guid? projectId,
            LinkedToType linkedToType,
            Guid? linkedToId,
            string signer,
            string emailSigner,
            bool isEditable) 
            : base(viewModelEssentials, navigationService, checklistCopyLinkRepository, deletedChecklistCopyLinkRepository, checklistCopyRepository, checklistRepository, userSettingsRepository, linkHelper, checklistCopyViewModelFactory, checklistFilterService, eventSubscriber)
        {
            ProjectId = projectId;
            LinkedToType = linkedToType;
            LinkedToId = linkedToId;
            Signer = signer;
            EmailSigner = emailSigner;
            _issueRepository = issueRepository;

            IsEditable = isEditable;

            IsAddButtonVisible = !linkHelper.IsDescendantOfDelivery(new Model.Models.LinkedTo(linkedToType, linkedToId));
        }

        public override void OnPageAppearing()
        {
            if (LinkedToType == LinkedToType.Issue)
            {
                var issue = _issueRepository.Value.GetById(LinkedToId);
                // Replaces the isEditable passed to the constructor: a Closed issue makes the list
                // read-only and any other status makes it editable. Because this runs on every
                // appearance, a status change made elsewhere takes effect when the tab is shown
                // again.
                IsEditable = (issue.Status != Shared.Model.Enums.IssueStatusType.Closed);
            }
            // Called after IsEditable is updated, so the base appearance logic works with the
            // current value.
            base.OnPageAppearing();
        }
    }
}
