/*
 * Drives the popup that creates a checklist copy from a chosen checklist. Initialize stores the
 * project, link type, linked id and signer values from the navigation parameters. The pick command
 * opens the checklist picker, whose result comes back through OnNavigatedTo and fills
 * SelectedChecklist and Description. The create command hands these values and the date to the
 * checklist copy creator, posts the project through the main replicator and navigates back. A flag
 * makes repeated create taps produce no second copy.
 */
using System;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Commands;
using Prism.Navigation;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.ViewModel.Pickers;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopyCreationPopupPageViewModel : PopupBasePageViewModel, IInitialize, INavigatedAware
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly IChecklistRepository _checklistRepository;
        private readonly IChecklistCopyCreator _checklistCopyCreator;
        private readonly IAppMainReplicator _appMainReplicator;

        private Checklist _selectedChecklist;
        private string _description;
        private DateTime _date;
        /// <summary>
        /// These context fields, down to _emailSigner, are copied from the navigation parameters in
        /// Initialize and passed unchanged to the creator; none of them is edited on this page.
        /// </summary>
        private Guid? _projectId;
        private LinkedToType _linkedToType;
        private Guid? _linkedToId;
        private string _signer;
        private string _emailSigner;
        /// <summary>
        /// Set on the first accepted create and never cleared in this class, so a second tap before
        /// the popup closes is ignored.
        /// </summary>
        private bool _isCreating;

        public RangeObservableCollection<Checklist> ChecklistViewModels { get; } = new RangeObservableCollection<Checklist>();

        public ChecklistCopyCreationPopupPageViewModel(
            IViewModelEssentials viewModelEssentials, 
            INavigationService navigationService,
            IChecklistRepository checklistRepository, 
            IChecklistCopyCreator checklistCopyCreator,
            IAppMainReplicator appMainReplicator) 
            : base(viewModelEssentials, navigationService)
        {
            _checklistRepository = checklistRepository;
            _checklistCopyCreator = checklistCopyCreator;
            _appMainReplicator = appMainReplicator;
            PickChecklistCommand = viewModelEssentials.CommandFactory.CreateCommand(pickChecklist);
            CreateCommand = viewModelEssentials.CommandFactory.CreateCommand(createChecklistCopy);

            // Defaults to today with a midnight time part; for example, a popup opened at 15:40
            // starts with 00:00 of that day.
            Date = DateTime.Today;
        }

        public DelegateCommand PickChecklistCommand { get; }
        public DelegateCommand CreateCommand { get; }

        public override string Title => _res.NewChecklist;

        public Checklist SelectedChecklist
        {
            get => _selectedChecklist;
            set => SetProperty(ref _selectedChecklist, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public DateTime Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // Each value is read by its parameter name, and the linked id arrives under the
                // SystemId name.
                _projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);
                _linkedToType = parameters.GetValue<LinkedToType>(NavigationParameterName.LinkedToType);
                _linkedToId = parameters.GetValue<Guid?>(NavigationParameterName.SystemId);
                _signer = parameters.GetValue<string>(NavigationParameterName.Signer);
                _emailSigner = parameters.GetValue<string>(NavigationParameterName.EmailSigner);
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters) { }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                // The picker returns the checklist as an int? index rather than a Guid, and
                // TryGetByIdx resolves it. If the key is missing or no checklist matches, the
                // current selection stays as it was.
                if (parameters.TryGetValue(ItemPickedMessage.Checklist.ToString(), out int? checklistId)
                    && _checklistRepository.TryGetByIdx(checklistId, out var checklist))
                {
                    SelectedChecklist = checklist;
                    // Copies the checklist's description into the editable field, replacing any
                    // text typed before picking.
                    Description = checklist.Description;
                }
            });
        }

        private void pickChecklist()
        {
            // Passes the project id on to the picker; the navigation task is not awaited.
            NavigationService.NavigateAsync(UiExperience.ChecklistPickerPopup.ToString(),
                new NavigationParameters().Add(NavigationParameterName.Project, _projectId));
        }

        private void createChecklistCopy()
        {
            // Without a chosen checklist there is no code to copy, so the command does nothing.
            if (SelectedChecklist == null)
            {
                return;
            }
            if (_isCreating)
            {
                return;
            }
            _isCreating = true;

            _checklistCopyCreator.Create(
                       _projectId, 
                       SelectedChecklist.Code,
                       Description,
                       Date,
                       _linkedToType,
                       _linkedToId,
                       _signer,
                       _emailSigner);

            // Posting follows creation, so the copy already exists when the project is posted.
            _appMainReplicator.PostProject(_projectId);

            NavigateBackCommand.Execute();
        }
    }
}
