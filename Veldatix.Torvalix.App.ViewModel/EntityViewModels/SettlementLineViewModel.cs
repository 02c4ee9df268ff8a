/*
 * Presents one settlement line so that its quantity for one maintenance and renovation phase can
 * be edited, together with its documents and latest comment. Each shown quantity is the sum over
 * every settlement line sharing the entity's BaseLineId. An edit is stored as a delta in that base
 * line's row dated today, so rows from other dates stay as they are. Documents come from a
 * documents ribbon view model built in the constructor; its DocumentAdded event refreshes
 * DocumentViewModels and is raised again to this class's own listeners. Commands open the
 * documents or comments page, or start the ribbon's camera or file picker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.Shared.Model.Enums;
using Mapster;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class SettlementLineViewModel : ComparableEntityViewModelBase<SettlementLine, SettlementLineViewModel>,
        IDocumentRibbonBindingContextViewModel
    {
        /// <summary>
        /// Supplies the action sheet title and the option captions that selectOption compares the
        /// user's choice against.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly Project _project;
        private readonly ISettlementLineCommentRepository _settlementLineCommentRepository;
        private readonly Base.App.Interface.Services.ILocalize _localize;
        /// <summary>
        /// The phase this view model edits; only the matching quantity property is enabled for
        /// input.
        /// </summary>
        private readonly MaintenanceAndRenovationPhaseType _maintenanceAndRenovationPhase;
        
        private readonly SettlementLineDocumentsRibbonViewModel _documentsRibbonViewModel;
        private ObservableCollection<TorvalixDocumentViewModel> _documentViewModels;
        private string _lastComment;

        public event EventHandler DocumentAdded;

        public SettlementLineViewModel(SettlementLine entity, Project project, IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            ISettlementLineRepository settlementLineRepository, ISettlementLineCommentRepository settlementLineCommentRepository,
            ISettlementLineDocumentsRibbonViewModelFactory documentsRibbonViewModelFactory, Base.App.Interface.Services.ILocalize localize, MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase,
            bool isEditable) : base(entity, viewModelEssentials, navigationService, settlementLineRepository, isEditable: isEditable)
        {
            _project = project;
            _settlementLineCommentRepository = settlementLineCommentRepository;
            _localize = localize;
            _maintenanceAndRenovationPhase = maintenanceAndRenovationPhase;
            
            NavigateToDocumentsCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToDocuments);
            NavigateToCommentsCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToComments);
            AddDocumentCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(selectOption);
            
            // The latest comment is read once here and not reloaded when the page reappears.
            updateLastComment();
            
            _documentsRibbonViewModel = documentsRibbonViewModelFactory
                .GetDocumentsRibbonViewModel(NavigationService, Entity.ProjectId, Entity.BaseLineId, isEditable);

            // Handlers run in the order they are added, so DocumentViewModels is refreshed before
            // outside listeners receive the forwarded event.
            _documentsRibbonViewModel.DocumentAdded += (s, e) => initDocumentViewModels();
            _documentsRibbonViewModel.DocumentAdded += (s, e) => DocumentAdded?.Invoke(s, e);
            // Called before initDocumentViewModels first reads GroupedDocumentViewModels below.
            _documentsRibbonViewModel.OnPageAppearing();
            
            initDocumentViewModels();
        }

        /// <summary>
        /// Sums the chosen phase's quantity over every row of this base line, whatever its date;
        /// LINQ's nullable Sum skips rows whose quantity is null. For example, rows holding 2 and 3
        /// give 5.
        /// </summary>
        private void getRecordingQuantity(MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase, out decimal? value)
        {
            var settlementLines = EntityRepository.FindSet(x => x.BaseLineId == Entity.BaseLineId).ToList();
            switch (maintenanceAndRenovationPhase)
            {
                case MaintenanceAndRenovationPhaseType.Prerecording:
                    value = settlementLines.Sum(x => x.PreRecordingQuantity);
                    break;
                case MaintenanceAndRenovationPhaseType.Recording:
                    value = settlementLines.Sum(x => x.RecordingQuantity);
                    break;
                case MaintenanceAndRenovationPhaseType.Production:
                    value = settlementLines.Sum(x => x.ProductionRecordingQuantity);
                    break;
                default:
                    // Any phase other than the three handled ones throws, in both this method and
                    // saveRecodingQuantity.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private string getRecordingQuantity(MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase)
        {
            getRecordingQuantity(maintenanceAndRenovationPhase, out var value);
            
            // Formats with the region culture so that the setter can parse the same text back with
            // that culture.
            return value == null ? string.Empty : value?.ToString(_localize.RegionCultureInfo);
        }

        /// <summary>
        /// Converts the typed total into a change against the current total and saves only that
        /// change. For example, a total of 5 edited to 8 saves +3.
        /// </summary>
        private void setRecordingQuantity(string value, MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase)
        {
            getRecordingQuantity(maintenanceAndRenovationPhase, out var oldValue);
            
            // Clearing the field saves the negated total, which brings the sum back to zero.
            if (string.IsNullOrWhiteSpace(value))
            {
                saveRecodingQuantity(-oldValue, maintenanceAndRenovationPhase);
                
                return;
            }
            
            // Text that cannot be parsed is ignored without saving, so the getter keeps showing
            // the stored total.
            if (!decimal.TryParse(value, System.Globalization.NumberStyles.Any, _localize.RegionCultureInfo, out var newValue))
            {
                return;
            }
            
            // An unchanged total writes nothing, so no empty delta row is created.
            if (oldValue == newValue)
            {
                return;
            }
            
            saveRecodingQuantity(newValue - oldValue, maintenanceAndRenovationPhase);
        }

        /// <summary>
        /// Builds a copy of the entity with a fresh SystemId, today's date and only the chosen
        /// phase's quantity set, then merges it into today's row or inserts it as a new row.
        /// </summary>
        private void saveRecodingQuantity(decimal? delta, MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase)
        {
            var newSettlementLine = Entity.Adapt<SettlementLine>();
            newSettlementLine.SystemId = Guid.NewGuid();
            // The copy gets a new SystemId and a null Idx so that it is stored as a separate
            // record rather than standing in for the entity it was copied from.
            newSettlementLine.Idx = null;
            newSettlementLine.RecordingDate = DateTime.Today;
            // Clearing all three quantities first leaves only the chosen phase non-null, which is
            // what the merge below relies on.
            newSettlementLine.PreRecordingQuantity = null;
            newSettlementLine.RecordingQuantity = null;
            newSettlementLine.ProductionRecordingQuantity = null;

            switch (maintenanceAndRenovationPhase)
            {
                case MaintenanceAndRenovationPhaseType.Prerecording:
                    newSettlementLine.PreRecordingQuantity = delta;
                    break;
                case MaintenanceAndRenovationPhaseType.Recording:
                    newSettlementLine.RecordingQuantity = delta;
                    break;
                case MaintenanceAndRenovationPhaseType.Production:
                    newSettlementLine.ProductionRecordingQuantity = delta;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            // At most one row per base line and day is kept: a second edit on the same day adds to
            // that day's row.
            if (EntityRepository.TryGet(x => x.BaseLineId == newSettlementLine.BaseLineId && x.RecordingDate == newSettlementLine.RecordingDate, out var settlementLine))
            {
                // Each null field in the copy leaves the stored field as it is. A non-null field
                // is added to the stored value, with a stored null counted as 0. For example, a
                // stored 2 plus a delta of 3 becomes 5.
                settlementLine.PreRecordingQuantity = newSettlementLine.PreRecordingQuantity == null ? settlementLine.PreRecordingQuantity : (settlementLine.PreRecordingQuantity ?? 0) + newSettlementLine.PreRecordingQuantity;
                settlementLine.RecordingQuantity = newSettlementLine.RecordingQuantity == null ? settlementLine.RecordingQuantity : (settlementLine.RecordingQuantity ?? 0) + newSettlementLine.RecordingQuantity;
                settlementLine.ProductionRecordingQuantity = newSettlementLine.ProductionRecordingQuantity == null ? settlementLine.ProductionRecordingQuantity : (settlementLine.ProductionRecordingQuantity ?? 0) + newSettlementLine.ProductionRecordingQuantity;
                
                EntityRepository.Modify(settlementLine, true);
                
                return;
            }

            EntityRepository.Insert(newSettlementLine, Base.App.Model.Enums.InsertOptions.CreateOffline);
        }

        public DelegateCommand NavigateToDocumentsCommand { get; }
        public DelegateCommand NavigateToCommentsCommand { get; }
        public DelegateCommand AddDocumentCommand { get; }

        public string PreRecordingQuantity
        {
            get => getRecordingQuantity(MaintenanceAndRenovationPhaseType.Prerecording);
            set => setRecordingQuantity(value, MaintenanceAndRenovationPhaseType.Prerecording);
        }

        public string RecordingQuantity
        {
            get => getRecordingQuantity(MaintenanceAndRenovationPhaseType.Recording);
            set => setRecordingQuantity(value, MaintenanceAndRenovationPhaseType.Recording);
        }

        public string ProductionRecordingQuantity
        {
            get => getRecordingQuantity(MaintenanceAndRenovationPhaseType.Production);
            set => setRecordingQuantity(value, MaintenanceAndRenovationPhaseType.Production);
        }

        /// <summary>
        /// Pre-recording input is also blocked when the project bases pre-recording on forecast
        /// quantity.
        /// </summary>
        public bool IsPreRecordingQuantityEnabled => IsEditable && _maintenanceAndRenovationPhase == MaintenanceAndRenovationPhaseType.Prerecording && !_project.PreRecordingBasesOnForecastQuantity;
        public bool IsRecordingQuantityEnabled => IsEditable && _maintenanceAndRenovationPhase == MaintenanceAndRenovationPhaseType.Recording;
        public bool IsProductionRecordingQuantityEnabled => IsEditable && _maintenanceAndRenovationPhase == MaintenanceAndRenovationPhaseType.Production;

        public ObservableCollection<TorvalixDocumentViewModel> DocumentViewModels
        {
            get => _documentViewModels;
            // The setter also raises IsDocumentsVisible, because that flag is computed from this
            // collection.
            private set
            {
                SetProperty(ref _documentViewModels, value);
                RaisePropertyChanged(nameof(IsDocumentsVisible));
            }
        }
        
        public string LastComment
        {
            get => _lastComment;
            // The setter also raises IsLastCommentVisible, because that flag is computed from this
            // text.
            private set
            {
                SetProperty(ref _lastComment, value);
                RaisePropertyChanged(nameof(IsLastCommentVisible));
            }
        }

        public bool IsiOS => Device.RuntimePlatform == Device.iOS;
        public bool IsDocumentsVisible => DocumentViewModels?.Count > 0;
        public bool IsLastCommentVisible => !string.IsNullOrEmpty(LastComment);

        /// <summary>
        /// Passes the project, the base line id and the edit flag. A tablet publishes a
        /// TabletGoForwardRequested event; other devices navigate through the navigation service.
        /// </summary>
        private async Task navigateToDocuments()
        {
            var navParams = new NavigationParameters()
                .Add(NavigationParameterName.Project, Entity.ProjectId)
                .Add(NavigationParameterNameBase.SystemId, Entity.BaseLineId)
                .Add(NavigationParameterNameBase.IsEditable, IsEditable);

            if (AppDevice.IsTablet())
            {
                var navigationInfo = new NavigationInfo { UiExperience = UiExperience.SettlementLineDocumentsPage.ToString(), Parameters = navParams };
                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
            }
            else
            {
                await NavigationService.NavigateAsync(UiExperience.SettlementLineDocumentsPage.ToString(), navParams);
            }
        }

        /// <summary>
        /// Passes the base line id, the edit flag and the line description as the page title, and
        /// follows the same tablet or phone split as navigateToDocuments.
        /// </summary>
        private async Task navigateToComments()
        {
            var navParams = new NavigationParameters()
                .Add(NavigationParameterNameBase.SystemId, Entity.BaseLineId)
                .Add(NavigationParameterNameBase.IsEditable, IsEditable)
                .Add(NavigationParameterNameBase.Title, Entity.Description);

            if (AppDevice.IsTablet())
            {
                var navigationInfo = new NavigationInfo { UiExperience = UiExperience.SettlementLineCommentsPage.ToString(), Parameters = navParams };
                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
            }
            else
            {
                await NavigationService.NavigateAsync(UiExperience.SettlementLineCommentsPage, navParams);
            }
        }
        
        /// <summary>
        /// Only the ribbon's first document group is shown. When there is no group, the previous
        /// collection is kept and not cleared.
        /// </summary>
        public void initDocumentViewModels()
        {
            var documentViewModels = _documentsRibbonViewModel.GroupedDocumentViewModels.FirstOrDefault();
            
            if (documentViewModels == null) return;
            
            DocumentViewModels = documentViewModels;
        }

        private void updateLastComment()
        {
            // Takes the comment with the latest CreationDate among this base line's comments; if
            // there are none, or that comment is empty, LastComment becomes an empty string.
            var settlementLineComment = _settlementLineCommentRepository.FindSet(x => x.BaseLineId == Entity.BaseLineId).OrderByDescending(x => x.CreationDate).FirstOrDefault();
            LastComment = !string.IsNullOrEmpty(settlementLineComment?.Comment) ? settlementLineComment.Comment : string.Empty;
        }

        /// <summary>
        /// Cancelling, or choosing an option the ribbon currently disallows, does nothing.
        /// </summary>
        private async Task selectOption()
        {
            var option = await Essentials.PageDialogService.DisplayActionSheetAsync(_res.Photo, _res.Cancel, null, _res.Camera, _res.Library);
            
            if (option == _res.Camera && _documentsRibbonViewModel.CanTakePhoto) _documentsRibbonViewModel.TakePhotoCommand.Execute();
            if (option == _res.Library && _documentsRibbonViewModel.IsAttachFileButtonVisible) _documentsRibbonViewModel.AttachFileCommand.Execute();
        }
    }

    /// <summary>
    /// Treats settlement lines as equal when they share a BaseLineId, so rows for different dates
    /// of one base line match each other.
    /// </summary>
    internal class SettlementLineComparer : IEqualityComparer<SettlementLine>
    {
        public bool Equals(SettlementLine x, SettlementLine y) => x?.BaseLineId == y?.BaseLineId;
        public int GetHashCode(SettlementLine settlementLine) => settlementLine.BaseLineId.GetHashCode();
    }
}
