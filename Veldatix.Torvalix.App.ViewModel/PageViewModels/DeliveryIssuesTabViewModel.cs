/*
 * Supplies the issues tab of a delivery by overriding only how the base issues tab collects its
 * issues; every constructor argument passes unchanged to IssuesTabViewModel.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class DeliveryIssuesTabViewModel : IssuesTabViewModel
    {
        public DeliveryIssuesTabViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            IIssueRepository issueRepository, IIssueLinkRepository issueLinkRepository, IUserSettingsRepository userSettingsRepository,
            ILinkHelper linkHelper, IIssueViewModelFactory issueViewModelFactory, IIssueFilterService issueFilterService,
            IEventSubscriber eventSubscriber, Guid? projectId, LinkedToType linkedToType, Guid? linkedToId, bool isEditable, string title)
            : base(viewModelEssentials, navigationService, issueRepository, issueLinkRepository, userSettingsRepository, linkHelper,
                  issueViewModelFactory, issueFilterService, eventSubscriber, projectId, linkedToType, linkedToId, isEditable, title) { }

        /// <summary>
        /// Asks LinkHelper's GetDeepEntityIdsByType for the ids of Issue entities linked to the
        /// entity given by LinkedToType and LinkedToId, then loads the issues whose SystemId is
        /// among those ids. ToList runs the query at once, so callers get a materialized list.
        /// </summary>
        protected override IEnumerable<Issue> GetIssues()
        {
            var linkedEntityIds = LinkHelper.GetDeepEntityIdsByType<Issue>(new LinkedTo(LinkedToType, LinkedToId).ToISystemId(), true);

            return IssueRepository.FindSetByField<Issue, Guid?>(nameof(Issue.SystemId), linkedEntityIds).ToList();
        }
    }
}
