/*
 * Shows one extension line's quantity for the current maintenance and renovation phase, together
 * with its documents and its latest comment. The displayed quantity is the total over every
 * extension line sharing this entity's OptionId; editing it never overwrites a row but records the
 * change as a delta on today's row for the same option. That row is updated if it exists and
 * created offline if not. A documents ribbon view model, built in the constructor, supplies the
 * document list and the photo and file actions. This view model mirrors the ribbon's DocumentAdded
 * event and re-raises it to its own subscribers.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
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
using Device = Xamarin.Forms.Device;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class ExtensionLineViewModel : ComparableEntityViewModelBase<ExtensionLine, ExtensionLineViewModel>, IDocumentRibbonBindingContextViewModel
    {
        private readonly IExtensionLineCommentRepository _extensionLineCommentRepository;
        private readonly ILocalize _localize;
        private readonly MaintenanceAndRenovationPhaseType _maintenanceAndRenovationPhase;
        private readonly ExtensionLineDocumentsRibbonViewModel _documentsRibbonViewModel;
        private ObservableCollection<TorvalixDocumentViewModel> _documentViewModels;
        private string _lastComment;
        /// <summary>
        /// Re-raised whenever the ribbon reports an added document, with the ribbon's sender and
        /// arguments passed through unchanged.
        /// </summary>
        public event EventHandler DocumentAdded;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ExtensionLineViewModel(ExtensionLine entity, IViewModelEssentials viewModelEssentials,
            INavigationService navigationService, IExtensionLineRepository extensionLineRepository,
            IExtensionLineCommentRepository extensionLineCommentRepository,
            IExtensionLineDocumentsRibbonViewModelFactory documentsRibbonViewModelFactory, ILocalize localize,
            MaintenanceAndRenovationPhaseType maintenanceAndRenovationPhase, bool isEditable) : base(entity,
            viewModelEssentials, navigationService, extensionLineRepository, isEditable: isEditable)
        {
            _extensionLineCommentRepository = extensionLineCommentRepository;
            _localize = localize;
            _maintenanceAndRenovationPhase = maintenanceAndRenovationPhase;

            NavigateToDocumentsCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToDocuments);
            NavigateToCommentsCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToComments);
            AddDocumentCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(selectOption);

            // The last comment is loaded once, at construction; nothing else in this class
            // refreshes it.
            updateLastComment();

            _documentsRibbonViewModel =
                documentsRibbonViewModelFactory.GetDocumentsRibbonViewModel(NavigationService, Entity.ProjectId,
                    Entity.OptionId, isEditable);

            // Handlers run in subscription order, so the local document list is refreshed before
            // outside DocumentAdded subscribers are notified.
            _documentsRibbonViewModel.DocumentAdded +=
                (s, e) => { initDocumentViewModels(); };

            _documentsRibbonViewModel.DocumentAdded +=
                (s, e) => { DocumentAdded?.Invoke(s, e); };

            // The ribbon's appearing step runs before its grouped documents are read for the first
            // time.
            _documentsRibbonViewModel.OnPageAppearing();
            initDocumentViewModels();
        }

        public DelegateCommand NavigateToDocumentsCommand { get; }

        public DelegateCommand NavigateToCommentsCommand { get; }
        public DelegateCommand AddDocumentCommand { get; }

        /// <summary>
        /// Reads and writes go through the repository every time; no quantity is cached in this
        /// view model.
        /// </summary>
        public string Quantity
        {
            get { return getQuantity(); }
            set { setQuantity(value); }
        }

        public ObservableCollection<TorvalixDocumentViewModel> DocumentViewModels
        {
            get { return _documentViewModels; }
            // Also notifies IsDocumentsVisible, because that value depends on the collection.
            private set
            {
                SetProperty(ref _documentViewModels, value);
                RaisePropertyChanged(nameof(IsDocumentsVisible));
            }
        }

        public string LastComment
        {
            get { return _lastComment; }
            private set { SetProperty(ref _lastComment, value); }
        }

        public bool IsiOS => Device.RuntimePlatform == "iOS";

        public bool IsDocumentsVisible => DocumentViewModels?.Count > 0;

        public bool IsLastCommentVisible => !string.IsNullOrEmpty(LastComment);

        /// <summary>
        /// Sums the current phase's column over all rows of this option. Enumerable.Sum over
        /// decimal? skips null entries and yields 0 when nothing matches. An unknown phase throws.
        /// </summary>
        private void getQuantity(out decimal? value)
        {
            var extensionLines = EntityRepository.FindSet(x => x.OptionId == Entity.OptionId).ToList();

            switch (_maintenanceAndRenovationPhase)
            {
                case MaintenanceAndRenovationPhaseType.PreRecording:
                    value = extensionLines.Sum(x => x.PreRecordingQuantity);
                    break;

                case MaintenanceAndRenovationPhaseType.Recording:
                    value = extensionLines.Sum(x => x.RecordingQuantity);
                    break;

                case MaintenanceAndRenovationPhaseType.ProductionRecording:
                    value = extensionLines.Sum(x => x.ProductionRecordingQuantity);
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Formats with the region culture so the text round-trips through setQuantity's parse.
        /// </summary>
        private string getQuantity()
        {
            getQuantity(out var value);

            return value.HasValue
                ? value.Value.ToString(_localize.RegionCultureInfo)
                : string.Empty;
        }

        /// <summary>
        /// Turns the typed total into a delta against the stored total. For example, a stored total
        /// of 5 and input "8" saves +3. Blank input saves -5 so the total drops to zero. Unparsable
        /// input, or a value equal to the current total, saves nothing.
        /// </summary>
        private void setQuantity(string value)
        {
            getQuantity(out var previousQuantity);

            if (string.IsNullOrWhiteSpace(value))
            {
                saveQuantity(previousQuantity.HasValue ? -(decimal) previousQuantity : (decimal?) null);
                return;
            }

            var currentQuantity = decimal.TryParse(value, NumberStyles.Any, _localize.RegionCultureInfo,
                out var result);

            if (!currentQuantity || result == previousQuantity)
                return;

            var delta = result - previousQuantity;

            saveQuantity(delta);
        }

        /// <summary>
        /// The delta is written to a Mapster copy of the entity. The copy gets a new SystemId, an
        /// empty Idx and today's date as RecordingDate. All three phase quantities are cleared so
        /// only the current phase carries the delta.
        /// </summary>
        private void saveQuantity(decimal? delta)
        {
            var extensionLine = base.Entity.Adapt<ExtensionLine>();

            extensionLine.SystemId = Guid.NewGuid();
            extensionLine.Idx = null;
            extensionLine.RecordingDate = DateTime.Today;

            extensionLine.PreRecordingQuantity = null;
            extensionLine.RecordingQuantity = null;
            extensionLine.ProductionRecordingQuantity = null;

            switch (_maintenanceAndRenovationPhase)
            {
                case MaintenanceAndRenovationPhaseType.PreRecording:
                    extensionLine.PreRecordingQuantity = delta;
                    break;
                case MaintenanceAndRenovationPhaseType.Recording:
                    extensionLine.RecordingQuantity = delta;
                    break;
                case MaintenanceAndRenovationPhaseType.ProductionRecording:
                    extensionLine.ProductionRecordingQuantity = delta;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // If today's row for this option already exists, only the column holding the delta
            // changes. For example, RecordingQuantity 2 plus a delta of 3 gives 5, with a null
            // original treated as 0. The other columns keep their stored values.
            if (EntityRepository.TryGet(x =>
                    x.OptionId == extensionLine.OptionId &&
                    x.RecordingDate == extensionLine.RecordingDate, out var originalExtensionLine))
            {
                originalExtensionLine.PreRecordingQuantity = extensionLine.PreRecordingQuantity.HasValue ? (originalExtensionLine.PreRecordingQuantity ?? 0) + extensionLine.PreRecordingQuantity : originalExtensionLine.PreRecordingQuantity;
                originalExtensionLine.RecordingQuantity = extensionLine.RecordingQuantity.HasValue ? (originalExtensionLine.RecordingQuantity ?? 0) + extensionLine.RecordingQuantity : originalExtensionLine.RecordingQuantity;
                originalExtensionLine.ProductionRecordingQuantity = extensionLine.ProductionRecordingQuantity.HasValue ? (originalExtensionLine.ProductionRecordingQuantity ?? 0) + extensionLine.ProductionRecordingQuantity : originalExtensionLine.ProductionRecordingQuantity;

                EntityRepository.Modify(originalExtensionLine, true);
            }
            else
                EntityRepository.Insert(extensionLine, InsertOptions.CreateOffline);
        }

        /// <summary>
        /// Passes the project, the option id as SystemId, and editability. On a tablet, navigation
        /// is requested through the event aggregator instead of the navigation service.
        /// </summary>
        private async Task navigateToDocuments()
        {
            var np = new NavigationParameters()
                .Add(NavigationParameterName.Project, Entity.ProjectId)
                .Add(NavigationParameterNameBase.SystemId, Entity.OptionId)
                .Add(NavigationParameterNameBase.IsEditable, IsEditable);

            if (AppDevice.IsTablet())
            {
                var ni = new NavigationInfo
                {
                    UiExperience = UiExperience.ExtensionLineDocumentsPage.ToString(),
                    Parameters = np
                };

                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(ni);
            }
            else
                await NavigationService.NavigateAsync(UiExperience.ExtensionLineDocumentsPage.ToString(), np);
        }

        /// <summary>
        /// Uses the option id as SystemId and the entity description as the page title. It follows
        /// the same tablet-versus-phone split as navigateToDocuments.
        /// </summary>
        private async Task navigateToComments()
        {
            var np = new NavigationParameters()
                .Add(NavigationParameterNameBase.SystemId, Entity.OptionId)
                .Add(NavigationParameterNameBase.IsEditable, IsEditable)
                .Add(NavigationParameterNameBase.Title, Entity.Description);

            if (AppDevice.IsTablet())
            {
                var ni = new NavigationInfo
                {
                    UiExperience = UiExperience.ExtensionLineCommentsPage.ToString(),
                    Parameters = np
                };

                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(ni);
            }
            else
                await NavigationService.NavigateAsync(UiExperience.ExtensionLineCommentsPage, np);
        }

        /// <summary>
        /// Takes the ribbon's first group. When the ribbon has no groups, the previous list is kept
        /// rather than cleared.
        /// </summary>
        private void initDocumentViewModels()
        {
            var lastGroup = _documentsRibbonViewModel.GroupedDocumentViewModels.FirstOrDefault();

            if (lastGroup == null)
                return;

            DocumentViewModels = lastGroup;
        }

        /// <summary>
        /// Picks the option's comment with the latest CreationDate. It stores an empty string when
        /// there is none or its text is empty, so IsLastCommentVisible becomes false.
        /// </summary>
        private void updateLastComment()
        {
            var lastComment = _extensionLineCommentRepository.FindSet(x => x.OptionId == Entity.OptionId)
                .OrderByDescending(x => x.CreationDate)
                .FirstOrDefault();

            LastComment =
                !string.IsNullOrEmpty(lastComment?.Comment)
                    ? lastComment.Comment
                    : string.Empty;
        }

        /// <summary>
        /// Cancel or any other choice does nothing. A chosen action runs only if the ribbon
        /// currently allows it.
        /// </summary>
        private async Task selectOption()
        {
            var action = await Essentials.PageDialogService.DisplayActionSheetAsync(
                $"{_res.Photo}", _res.Cancel, null,
                $"{_res.Camera}", $"{_res.Library}");

            if (action == $"{_res.Camera}" && _documentsRibbonViewModel.CanTakePhoto)
                _documentsRibbonViewModel.TakePhotoCommand.Execute();

            if (action == $"{_res.Library}" && _documentsRibbonViewModel.IsAttachFileButtonVisible)
                _documentsRibbonViewModel.AttachFileCommand.Execute();
        }
    }
}
