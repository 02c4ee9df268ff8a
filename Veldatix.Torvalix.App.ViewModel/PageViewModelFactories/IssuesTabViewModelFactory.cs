/*
 * Builds issue tab view models by pairing the repositories and services received once through the
 * constructor with the per-page values each call supplies. Both methods pass the same dependency
 * set in the same order. The delivery variant fixes the link type to Delivery and takes its title
 * from the localized issues resource, so callers supply neither. Every view model created here
 * receives the same dependency instances held by this factory, including one shared event
 * subscriber.
 */
using System;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Prism.Navigation;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Service.Localization;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
    public class IssuesTabViewModelFactory
            : IIssuesTabViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly IIssueRepository _issueRepository;
        private readonly IIssueLinkRepository _issueLinkRepository;
        private readonly IUserSettingsRepository _userSettingsRepository;
        private readonly ILinkHelper _linkHelper;
        private readonly IIssueViewModelFactory _issueViewModelFactory;
        private readonly IIssueFilterService _issueFilterService;
        private readonly IEventSubscriber _eventSubscriber;

        public IssuesTabViewModelFactory(IViewModelEssentials viewModelEssentials,
            IIssueRepository issueRepository,
            IIssueLinkRepository issueLinkRepository,
            IUserSettingsRepository userSettingsRepository,
            ILinkHelper linkHelper,
            IIssueViewModelFactory issueViewModelFactory,
            IIssueFilterService issueFilterService,
            IEventSubscriber eventSubscriber
        )
        {
            _viewModelEssentials = viewModelEssentials;
            _issueRepository = issueRepository;
            _issueLinkRepository = issueLinkRepository;
            _userSettingsRepository = userSettingsRepository;
            _linkHelper = linkHelper;
            _issueViewModelFactory = issueViewModelFactory;
            _issueFilterService = issueFilterService;
            _eventSubscriber = eventSubscriber;
        }

        /// <summary>
        /// General form: the link type, linked item id and title all come from the caller, so the
        /// tab can show issues linked to any kind of item. A null projectId or linkedToId is
        /// forwarded unchanged.
        /// </summary>
        public IssuesTabViewModel GetIssuesTabViewModel(INavigationService navigationService, Guid? projectId, LinkedToType linkedToType, Guid? linkedToId, bool isEditable, string title)
        {
            return new IssuesTabViewModel(_viewModelEssentials, navigationService, _issueRepository, _issueLinkRepository, _userSettingsRepository, _linkHelper, _issueViewModelFactory, _issueFilterService, _eventSubscriber, projectId, linkedToType, linkedToId, isEditable, title);
        }

        /// <summary>
        /// Builds the delivery tab. For example, GetDeliveryIssuesTabViewModel(nav, p, d, true)
        /// creates it with LinkedToType.Delivery, linkedToId d, editing allowed and the Issues
        /// resource string as its title.
        /// </summary>
        public DeliveryIssuesTabViewModel GetDeliveryIssuesTabViewModel(INavigationService navigationService, Guid? projectId, Guid? linkedToId, bool isEditable)
        {
            return new DeliveryIssuesTabViewModel(_viewModelEssentials, navigationService, _issueRepository, _issueLinkRepository, _userSettingsRepository, _linkHelper, _issueViewModelFactory, _issueFilterService, _eventSubscriber, projectId, LinkedToType.Delivery, linkedToId, isEditable, EmbeddedResources.Instance.Issues);
        }
    }
}
