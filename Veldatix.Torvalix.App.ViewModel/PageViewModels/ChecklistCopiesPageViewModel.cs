/*
 * Configures a checklist-copies page for one linked record. It passes every dependency to
 * ChecklistCopiesPageViewModelBase and keeps only the link helper for itself. Initialize fills the
 * base's project, link target, signers and editability from navigation parameters and decides
 * whether adding is offered.
 */
using System;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Common;
using Veldatix.Base.Shared.Model.Enums;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopiesPageViewModel : ChecklistCopiesPageViewModelBase,
                                                IInitialize
    {
        /// <summary>
        /// Kept only to decide whether the add button is shown.
        /// </summary>
        private readonly ILinkHelper _linkHelper;
        
        public ChecklistCopiesPageViewModel(IViewModelEssentials              viewModelEssentials,
                                            INavigationService                navigationService,
                                            IChecklistCopyLinkRepository      checklistCopyLinkRepository,
                                            IDeletedChecklistCopyLinkRepository deletedChecklistCopyLinkRepository,
                                            IChecklistCopyRepository          checklistCopyRepository,
                                            IChecklistRepository              checklistRepository,
                                            IUserSettingsRepository           userSettingsRepository,
                                            ILinkHelper                       linkHelper,
                                            IChecklistCopyViewModelFactory    checklistCopyViewModelFactory,
                                            IChecklistFilterService           checklistFilterService,
                                            IEventSubscriber                  eventSubscriber) :
                   base(viewModelEssentials,
                        navigationService,
                        checklistCopyLinkRepository,
                        deletedChecklistCopyLinkRepository,
                        checklistCopyRepository,
                        checklistRepository,
                        userSettingsRepository,
                        linkHelper,
                        checklistCopyViewModelFactory,
                        checklistFilterService,
                        eventSubscriber)
        {
            _linkHelper = linkHelper;
        }

        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // SystemId is the required key and names the linked record; without it, nothing is
                // read and the inherited state stays unset.
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId)) { return; }
                ProjectId        = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                LinkedToType     = parameters.GetValue<LinkedToType>(NavigationParameterName.LinkedToType);
                LinkedToId       = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);
                // Signer and email signer are optional parameters; TryGetValue writes straight
                // into the inherited fields.
                parameters.TryGetValue(NavigationParameterName.Signer.ToString(),      out Signer);
                parameters.TryGetValue(NavigationParameterName.EmailSigner.ToString(), out EmailSigner);
                // Editability is taken from the parameters through the GetIsEditable extension.
                IsEditable       = parameters.GetIsEditable();
                // Adding is hidden when the linked record sits below a delivery, judged from the
                // link type and id read above.
                IsAddButtonVisible = !_linkHelper.IsDescendantOfDelivery(new LinkedTo(LinkedToType, LinkedToId));
            });
        }
    }
}
