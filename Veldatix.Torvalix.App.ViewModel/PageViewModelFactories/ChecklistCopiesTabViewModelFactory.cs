/*
 * Creates ChecklistCopiesTabViewModel instances for a tab that lists checklist copies linked to
 * some record. Eleven services are injected once and handed to each new view model together with
 * the per-call values: navigation service, project id, the kind of record the copies are linked to
 * and its id, the signer's name and email, and the edit flag. The issue repository travels as a
 * Lazy wrapper, so neither the factory nor the call creates it; that happens only when something
 * reads its Value.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Prism.Navigation;
using System;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModelFactories
{
   public class ChecklistCopiesTabViewModelFactory : IChecklistCopiesTabViewModelFactory
   {
      private readonly IViewModelEssentials _viewModelEssentials;
      /// <summary>
      /// Both the live and the deleted copy-link repositories are passed on; the factory itself
      /// reads neither.
      /// </summary>
      private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
      private readonly IDeletedChecklistCopyLinkRepository _deletedChecklistCopyLinkRepository;
      private readonly IChecklistCopyRepository _checklistCopyRepository;
      private readonly IChecklistRepository _checklistRepository;
      /// <summary>
      /// Kept as Lazy&lt;IIssueRepository&gt; and forwarded without touching Value, so resolving
      /// this repository is deferred past the tab's construction.
      /// </summary>
      private readonly Lazy<IIssueRepository > _issueRepository;
      private readonly IUserSettingsRepository _userSettingsRepository;
      private readonly ILinkHelper _linkHelper;
      private readonly IChecklistCopyViewModelFactory _checklistCopyViewModelFactory;
      private readonly IChecklistFilterService _checklistFilterService;
      private readonly IEventSubscriber _eventSubscriber;

      /// <summary>
      /// The constructor just keeps the references; each one is shared by every view model this
      /// factory builds, so any state held inside those services is shared as well.
      /// </summary>
      public ChecklistCopiesTabViewModelFactory(IViewModelEssentials viewModelEssentials,  
                                                IChecklistCopyLinkRepository checklistCopyLinkRepository,
                                                IDeletedChecklistCopyLinkRepository deletedChecklistCopyLinkRepository,
                                                IChecklistCopyRepository checklistCopyRepository, 
                                                IChecklistRepository checklistRepository,
                                                Lazy<IIssueRepository> issueRepository,
                                                IUserSettingsRepository userSettingsRepository,
                                                ILinkHelper linkHelper,
                                                IChecklistCopyViewModelFactory checklistCopyViewModelFactory,
                                                IChecklistFilterService checklistFilterService,
                                                IEventSubscriber eventSubscriber)
      {
         _viewModelEssentials = viewModelEssentials;
         _checklistCopyLinkRepository = checklistCopyLinkRepository;
         _deletedChecklistCopyLinkRepository = deletedChecklistCopyLinkRepository;
         _checklistCopyRepository = checklistCopyRepository;
         _checklistRepository = checklistRepository;
         _issueRepository = issueRepository;
         _userSettingsRepository = userSettingsRepository;
         _linkHelper = linkHelper;
         _checklistCopyViewModelFactory = checklistCopyViewModelFactory;
         _checklistFilterService = checklistFilterService;
         _eventSubscriber = eventSubscriber;
      }

      /// <summary>
      /// projectId and linkedToId may both be null and are not checked; linkedToType says which
      /// kind of record linkedToId refers to. signer and emailSigner are both strings, and
      /// projectId and linkedToId are both Guid?, so swapping either pair would still compile.
      /// </summary>
      public ChecklistCopiesTabViewModel GetChecklistCopiesTabViewModel(INavigationService navigationService, 
                                                                        Guid? projectId, 
                                                                        LinkedToType linkedToType, 
                                                                        Guid? linkedToId, 
                                                                        string signer, 
                                                                        string emailSigner,
                                                                        bool isEditable)
      {
         // Arguments are positional and must line up with the ChecklistCopiesTabViewModel
         // constructor; a fresh view model is returned on each call.
         return new ChecklistCopiesTabViewModel(_viewModelEssentials, 
                                                navigationService, 
                                                _checklistCopyLinkRepository,
                                                _deletedChecklistCopyLinkRepository,
                                                _checklistCopyRepository, 
                                                _checklistRepository,
                                                _issueRepository,
                                                _userSettingsRepository,
                                                _linkHelper,
                                                _checklistCopyViewModelFactory,
                                                _checklistFilterService,
                                                _eventSubscriber,
                                                projectId, 
                                                linkedToType,
                                                linkedToId,
                                                signer, 
                                                emailSigner, 
                                                isEditable);
      }
   }
}
