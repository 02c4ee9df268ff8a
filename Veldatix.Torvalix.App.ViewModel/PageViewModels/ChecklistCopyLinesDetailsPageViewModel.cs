/*
 * Shows the visible checklist copy lines of a checklist as a list of view models, built from the
 * dependency manager passed in the navigation parameters. Initialize reads the parameters, loads
 * the selected line and fills the collection; OnNavigatedTo rebuilds it when a NavigatedFrom
 * parameter is present. While subscribed, events keep the list current: a visibility change
 * removes or inserts one view model at its ordered position, and a tablet focus event is passed on
 * through LineFocused. Dispose drops both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class ChecklistCopyLinesDetailsPageViewModel : ComparableOverviewViewModelBase<ChecklistCopyLineViewModel>, IInitialize,
        INavigatedAware, IPageAppearanceAware, IDisposable
    {
        private readonly IViewModelEssentials _essentials;
        private readonly INavigationService _navigationService;
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        private readonly IChecklistCopyLineViewModelFactory _checklistCopyLineViewModelFactory;
        private readonly IBreadcrumbService _breadcrumbService;
        private readonly IEventSubscriber _eventSubscriber;
        /// <summary>
        /// Set only in Initialize; reloadViewModels and the visibility handler read lines from it,
        /// so calling them before Initialize has stored it dereferences null.
        /// </summary>
        private IChecklistDependencyMgt _checklistDependencyMgt;
        private Guid? _projectId;

        /// <summary>
        /// Loaded by id in Initialize; only its SystemId is used here, to raise the first focus on
        /// non-tablet devices.
        /// </summary>
        private ChecklistCopyLine _checklistCopyLine;

        private string _title;
        /// <summary>
        /// Raised with a line id, either for the loaded line during Initialize or for each
        /// TabletFocusChecklistCopyLine event while subscribed.
        /// </summary>
        public event EventHandler<Guid?> LineFocused;
        
        public RangeObservableCollection<ChecklistCopyLineViewModel> ChecklistCopyLineViewModels { get; } =
            new RangeObservableCollection<ChecklistCopyLineViewModel>();

        public ChecklistCopyLinesDetailsPageViewModel(
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IChecklistCopyLineRepository checklistCopyLineRepository, 
            IChecklistCopyLineViewModelFactory checklistCopyLineViewModelFactory,
            IBreadcrumbService breadcrumbService,
            IEventSubscriber eventSubscriber)  
        {
            _essentials = viewModelEssentials;
            _navigationService = navigationService;
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistCopyLineViewModelFactory = checklistCopyLineViewModelFactory;
            _breadcrumbService = breadcrumbService;
            _eventSubscriber = eventSubscriber;
        }

        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // Without a SystemId parameter the body returns before setting anything, leaving the
            // collection empty and the dependency manager null.
            _essentials.LoggedMethodRunner.TryCatchMethod(() =>
            {
                if (!parameters.ContainsKey(NavigationParameterNameBase.SystemId))
                    return;

                Title = _breadcrumbService.GetPath();

                _checklistDependencyMgt =  parameters.GetValue<IChecklistDependencyMgt>(NavigationParameterName.ChecklistDependencyMgt);
                _projectId = parameters.GetValue<Guid?>(NavigationParameterName.Project);

                var systemId = parameters.GetValue<Guid?>(NavigationParameterNameBase.SystemId);

                // Set before reloadViewModels because getViewModel passes IsEditable to the
                // factory for every line it builds.
                IsEditable = parameters.GetIsEditable();

                _checklistCopyLine = _checklistCopyLineRepository.GetById(systemId);

                reloadViewModels();

                // Non-tablet devices focus the loaded line at once; tablets get focus only through
                // the TabletFocusChecklistCopyLine event subscribed in OnPageAppearing.
                if (!AppDevice.IsTablet())
                {
                    onLineFocused(_checklistCopyLine.SystemId);
                }
            });
        }
        
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without a NavigatedFrom parameter the collection stays as Initialize and earlier
            // events left it.
            if (parameters.ContainsKey(NavigationParameterName.NavigatedFrom))
            {
                reloadViewModels();
            }
        }

        /// <summary>
        /// OnPageDisappearing does nothing, so these subscriptions are undone only in Dispose.
        /// </summary>
        public void OnPageAppearing()
        {
            subscribeToEvents();
        }

        public void OnPageDisappearing()
        {
        }

        public void Dispose()
        {
            unsubscribeFromEvents();
        }

        private ChecklistCopyLineViewModel getViewModel(ChecklistCopyLine checklistCopyLine) =>
            _checklistCopyLineViewModelFactory.GetChecklistCopyLineViewModel(checklistCopyLine, _navigationService, _checklistDependencyMgt, _projectId, IsEditable);

        /// <summary>
        /// Takes every line from the dependency manager, keeps those with IsVisible and replaces
        /// the whole collection in one ResetCollection call; five lines with two hidden yield three
        /// view models in source order.
        /// </summary>
        private void reloadViewModels() 
        {
            var checklistCopyLines = _checklistDependencyMgt.GetInitalized();

            var viewModels = new List<ChecklistCopyLineViewModel>();

            foreach (var checklistCopyLine in checklistCopyLines.Where(x => x.IsVisible))
            {
                viewModels.Add(getViewModel(checklistCopyLine));
            }

            ChecklistCopyLineViewModels.ResetCollection(viewModels);
        }
        
        private void removeViewModel(Guid? id)
        {
            // An id with no matching view model is ignored.
            var viewModel = ChecklistCopyLineViewModels.FirstOrDefault(x => x.Entity.SystemId == id);

            if (viewModel != null)
            {
                ChecklistCopyLineViewModels.Remove(viewModel);
            }
        }
        
        private void addViewModelAtRightPosition(ChecklistCopyLineViewModel viewModelToInsert)
        {
            // GetInsertIndex from the comparable base chooses the position, so the new item lands
            // where the ordering puts it rather than at the end.
            var index = GetInsertIndex(viewModelToInsert, ChecklistCopyLineViewModels);
            ChecklistCopyLineViewModels.Insert(index, viewModelToInsert);
        }

        private void subscribeToEvents()
        {
            _eventSubscriber.SubscribeToEvent<TabletFocusChecklistCopyLine, Guid?>(onLineFocused);

            // Unknown ids are ignored and hidden lines removed; a visible line is added only when
            // no view model with its id exists, so repeated events create no duplicates.
            _eventSubscriber.SubscribeToEvent<ChecklistCopyLineVisibilityChanged, Guid?>((id) =>
            {
                var checklistCopyLine = _checklistDependencyMgt.GetInitalized().FirstOrDefault(x => x.SystemId == id);
                
                if (checklistCopyLine == null)
                    return;
                
                if (!checklistCopyLine.IsVisible)
                {
                    removeViewModel(id);
                    return;
                }
                
                if (ChecklistCopyLineViewModels.All(x => x.Entity.SystemId != id))
                {
                    addViewModelAtRightPosition(getViewModel(checklistCopyLine));
                }
            });
        }

        private void unsubscribeFromEvents()
        {
            // Unsubscribes by event type alone, clearing both handlers added in subscribeToEvents.
            _eventSubscriber.UnsubscribeFromEvent<TabletFocusChecklistCopyLine, Guid?>();
            _eventSubscriber.UnsubscribeFromEvent<ChecklistCopyLineVisibilityChanged, Guid?>();
        }
        
        private void onLineFocused(Guid? lineId) => LineFocused?.Invoke(this, lineId);
    }
}
