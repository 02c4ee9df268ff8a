/*
 * Backs one checklist copy line on screen: it shows the stored answer and writes edits back
 * through typed properties (text, number, date, date-time, option). Each setter acts only for its
 * matching field type, saves through saveChanges and, except for text, asks the dependency manager
 * to re-evaluate conditions and visibilities. The constructor wires commands that open the
 * documents, comments and issue pages; on tablets these publish a forward-request event instead of
 * navigating. A documents ribbon view model is created last, and its DocumentAdded event refreshes
 * the shown document group before being re-raised. The lightweight flag stops construction once
 * the dependencies are stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.Other;
using Veldatix.Torvalix.App.ViewModel.Interfaces.PageViewModelFactories;
using Veldatix.Torvalix.App.ViewModel.PageViewModels;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    /// <summary>
    /// Ordered by LineNo through ABeforeB and selectable through the explicit
    /// ISelectable.IsExpanded at the end of the class.
    /// </summary>
    public class ChecklistCopyLineViewModel : ComparableEntityViewModelBase<ChecklistCopyLine, ChecklistCopyLineViewModel>,
                                              ISelectable, IDocumentRibbonBindingContextViewModel
    {
        private readonly EmbeddedResources
            _res = EmbeddedResources.Instance;

        /// <summary>
        /// Lazy, so the option value repository is resolved only when ChecklistOptionValues is
        /// first read.
        /// </summary>
        private readonly Lazy<IChecklistOptionValueRepository> _checklistOptionValueRepository;
        private readonly IChecklistCopyLineCommentRepository _checklistCopyLineCommentRepository;
        private readonly IIssueLinkRepository _issueLinkRepository;
        private readonly IChecklistDependencyMgt _checklistDependencyMgt;
        private readonly Base.App.Interface.Services.ILocalize _localize;
        /// <summary>
        /// Null for lightweight instances, since the constructor returns before creating it;
        /// initDocumentViewModels and selectOption read it.
        /// </summary>
        private readonly ChecklistCopyLineDocumentsRibbonViewModel _documentsRibbonViewModel;
        /// <summary>
        /// Placeholder returned by DisplayValue when Value is null or empty.
        /// </summary>
        private const string _emptyValue = "...";
        /// <summary>
        /// Filled on first read of ChecklistOptionValues and not reloaded afterwards, even if
        /// OptionSetCode changes.
        /// </summary>
        private List<ChecklistOptionValue> _checklistOptionValues;
        private ObservableCollection<TorvalixDocumentViewModel> _documentViewModels;
        private string _lastComment;
        private string _noOfIssues;
        private bool _isIssuesAvailable;
        private Guid? _projectId;

        public ChecklistCopyLineViewModel(ChecklistCopyLine entity, IViewModelEssentials viewModelEssentials,
                                          INavigationService navigationService,
                                          IChecklistCopyLineRepository checklistCopyLineRepository,
                                          Lazy<IChecklistOptionValueRepository> checklistOptionValueRepository,
                                          IChecklistCopyLineCommentRepository checklistCopyLineCommentRepository,
                                          IIssueLinkRepository issueLinkRepository,
                                          IChecklistDependencyMgt checklistDependencyMgt,
                                          IChecklistCopyLineDocumentsRibbonViewModelFactory
                                              documentsRibbonViewModelFactory,
                                          Base.App.Interface.Services.ILocalize localize,
                                          IAppFeatureController appFeatureController,
                                          Guid? projectId,
                                          bool isEditable, bool lightweight)
            : base(entity, viewModelEssentials, navigationService, checklistCopyLineRepository,
                UiExperience.ChecklistCopyLinesDetailsPage.ToString(), isEditable: isEditable)
        {
            _checklistOptionValueRepository = checklistOptionValueRepository;
            _checklistCopyLineCommentRepository = checklistCopyLineCommentRepository;
            _issueLinkRepository = issueLinkRepository;
            _checklistDependencyMgt = checklistDependencyMgt;
            _localize = localize;
            _projectId = projectId;

            // Lightweight instances stop here, so all commands stay null, LastComment and
            // NoOfIssues stay unset and no documents ribbon is created.
            if (lightweight)
            {
                return;
            }

            NavigateToDocumentsCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToDocuments);

            NavigateToCommentsCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(navigateToComments);

            // Set before the issue commands are created; their can-execute lambdas read
            // IsIssuesAvailable each time they are queried.
            IsIssuesAvailable = appFeatureController.IsIssuesAvailable();
            NavigateToIssuesCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(
                nameof(NavigateToIssuesCommand), GetType().FullName, navigateToIssues, () => IsIssuesAvailable);
            AddIssueCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(
                nameof(AddIssueCommand), GetType().FullName, navigateToIssueCreationPage, () => IsIssuesAvailable);

            AddDocumentCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(selectOption);

            // LastComment and NoOfIssues are computed once here; nothing else in this class
            // recomputes them.
            updateLastComment();

            updateNoOfIssues();

            // Must be created at the end of the constructor so it can use the constructed navigation UI experience stack.
            _documentsRibbonViewModel =
                documentsRibbonViewModelFactory.GetDocumentsRibbonViewModel(NavigationService, _projectId,
                    Entity.SystemId, isEditable);

            // Handlers run in registration order, so DocumentViewModels is refreshed before this
            // view model's own DocumentAdded subscribers are told, with the ribbon as sender.
            _documentsRibbonViewModel.DocumentAdded += (s, e) => { initDocumentViewModels(); };
            _documentsRibbonViewModel.DocumentAdded += (s, e) => { DocumentAdded?.Invoke(s, e); };

            _documentsRibbonViewModel.OnPageAppearing(); // Workaround, otherwise CanTakePhoto/CanAttachFile wont be updated because it is initialized with a stream.
            // If the ribbon has no document groups, DocumentViewModels stays null and
            // IsDocumentsVisible is false.
            initDocumentViewModels();
        }

        public event EventHandler DocumentAdded;

        public DelegateCommand NavigateToDocumentsCommand { get; }
        public DelegateCommand NavigateToCommentsCommand { get; }
        public DelegateCommand NavigateToIssuesCommand { get; }
        public DelegateCommand AddIssueCommand { get; }
        public DelegateCommand AddDocumentCommand { get; }
        /// <summary>
        /// Loads all option values whose OptionSetCode equals the entity's through the repository's
        /// FindSet filter and caches the list in _checklistOptionValues.
        /// </summary>
        public List<ChecklistOptionValue> ChecklistOptionValues => _checklistOptionValues ??
                                                                   (_checklistOptionValues =
                                                                       _checklistOptionValueRepository.Value
                                                                           .FindSet(x =>
                                                                               x.OptionSetCode ==
                                                                               Entity.OptionSetCode)
                                                                           .ToList());

        /// <summary>
        /// Lower bound for the date setters: a value not later than 1900-01-01 is stored as null.
        /// </summary>
        public DateTime MinimumDate => new DateTime(1900, 1, 1);

        public bool IsLine => Entity.LineType == ChecklistLineType.Line;

        public bool IsTablet => AppDevice.IsTablet();

        /// <summary>
        /// For example, an unanswered option line whose OptionValueCode matches no cached value
        /// yields a null Value, so "..." is shown.
        /// </summary>
        public string DisplayValue => Value.IsNullOrEmpty() ? _emptyValue : Value;

        public bool IsAnswered => !Value.IsNullOrEmpty();

        public string MandatoryText => Entity.Mandatory ? "*" : string.Empty;

        public string PhotoMandatoryText => Entity.PhotoMandatory ? "*" : string.Empty;

        public string Value
        {
            get
            {
                // Picks the source by FieldType; Text and any other type fall back to the raw
                // Entity.Value string.
                switch (Entity.FieldType)
                {
                    case ChecklistFieldType.Integer:
                        // Uses the current thread culture, unlike the NumericValue property, which
                        // formats with RegionCultureInfo; a null number gives an empty string.
                        return Entity.NumericValue.ToString();
                    case ChecklistFieldType.Date:
                        // Formats relative to today with both the translation and region cultures,
                        // passing _res.Today as the label; a null date yields null.
                        return DateValue?.ToConvertedDayNameFormat(DateTime.Today, _localize.TranslationCultureInfo,
                            _localize.RegionCultureInfo, true, _res.Today);
                    case ChecklistFieldType.DateTime:
                        return DateTimeValue?.ToConvertedDayNameFormat(DateTime.Today, _localize.TranslationCultureInfo,
                            _localize.RegionCultureInfo, true, _res.Today, true);
                    case ChecklistFieldType.Option:
                        // Returns null when no cached value has this option set and code, which
                        // DisplayValue turns into "...".
                        return ChecklistOptionValues.FirstOrDefault(x =>
                                x.OptionSetCode == Entity.OptionSetCode && x.Code == Entity.OptionValueCode)
                            ?.Description;
                    default:
                        return Entity.Value;
                }
            }
        }

        public string TextValue
        {
            get => Entity.Value;
            set
            {
                // Setter guard shared by all value properties: a mismatched field type or an
                // unchanged value returns early, so no save and no change notification happen.
                if (Entity.FieldType != ChecklistFieldType.Text || Entity.Value == value)
                {
                    return;
                }

                // Text changes are saved and raised without calling the dependency manager, unlike
                // the other value setters.
                Entity.Value = value;
                saveChanges();
                RaisePropertyChanged(nameof(TextValue));
            }
        }

        public string NumericValue
        {
            // Formats with RegionCultureInfo, the same culture the setter parses with, so the
            // shown text parses back to the same number.
            get => Entity.NumericValue == null ? string.Empty : Entity.NumericValue?.ToString(_localize.RegionCultureInfo);
            set
            {
                if (Entity.FieldType != ChecklistFieldType.Integer)
                {
                    return;
                }

                var changed = false;

                // Blank input clears a stored number; blank input when the number is already null
                // changes nothing.
                if (string.IsNullOrWhiteSpace(value) && Entity.NumericValue != null)
                {
                    Entity.NumericValue = null;
                    changed = true;
                }
                else if (decimal.TryParse(value, NumberStyles.Any, _localize.RegionCultureInfo, out var numericValue) &&
                         Entity.NumericValue != numericValue)
                {
                    Entity.NumericValue = numericValue;
                    changed = true;
                }

                if (changed)
                {
                    // Order matters: the entity is saved first, then this line's dependency
                    // conditions are re-evaluated, then visibilities are updated from them.
                    saveChanges();
                    _checklistDependencyMgt.UpdateMeetsDependencyConditions(Entity);
                    _checklistDependencyMgt.UpdateVisibilities(true);
                    RaisePropertyChanged(nameof(NumericValue));
                }
            }
        }

        public DateTime? DateValue
        {
            get => Entity.DateValue;
            set
            {
                if (Entity.FieldType != ChecklistFieldType.Date || Entity.DateValue == value)
                {
                    return;
                }

                // The equality check runs before clamping, so DateTime.MinValue with a null stored
                // date still saves null again; a null value compares false against MinimumDate and
                // stays null.
                Entity.DateValue = value > MinimumDate ? value : null;
                saveChanges();
                _checklistDependencyMgt.UpdateMeetsDependencyConditions(Entity);
                _checklistDependencyMgt.UpdateVisibilities(true);
                RaisePropertyChanged(nameof(DateValue));
            }
        }

        public DateTime? DateTimeValue
        {
            get => Entity.DateTimeValue;
            set
            {
                if (Entity.FieldType != ChecklistFieldType.DateTime || Entity.DateTimeValue == value)
                {
                    return;
                }

                // Same clamping as DateValue: for example 1900-01-01 00:00 is not greater than
                // MinimumDate and is stored as null.
                Entity.DateTimeValue = value > MinimumDate ? value : null;
                saveChanges();
                _checklistDependencyMgt.UpdateMeetsDependencyConditions(Entity);
                _checklistDependencyMgt.UpdateVisibilities(true);
                RaisePropertyChanged(nameof(DateTimeValue));
            }
        }

        public string OptionValueCode
        {
            get => Entity.OptionValueCode;
            set
            {
                if (Entity.FieldType != ChecklistFieldType.Option || Entity.OptionValueCode == value)
                {
                    return;
                }

                // After saving, dependency conditions and visibilities are updated because other
                // lines may depend on the chosen option.
                Entity.OptionValueCode = value;
                saveChanges();
                _checklistDependencyMgt.UpdateMeetsDependencyConditions(Entity);
                _checklistDependencyMgt.UpdateVisibilities(true);
                RaisePropertyChanged(nameof(OptionValueCode));
            }
        }

        public ChecklistOptionValue SelectedOptionValue
        {
            // Matches only on Code, relying on ChecklistOptionValues already being filtered to
            // this line's option set.
            get =>
                ChecklistOptionValues.FirstOrDefault(x => x.Code == Entity.OptionValueCode);

            // Assigning null clears the code through OptionValueCode, so the field-type guard,
            // save and dependency updates all still apply.
            set => OptionValueCode = value?.Code;
        }

        public ObservableCollection<TorvalixDocumentViewModel> DocumentViewModels
        {
            get => _documentViewModels;
            private set
            {
                // IsDocumentsVisible is derived from this collection, so its change is raised by
                // hand.
                SetProperty(ref _documentViewModels, value);
                RaisePropertyChanged(nameof(IsDocumentsVisible));
            }
        }

        public string LastComment
        {
            get => _lastComment;
            private set
            {
                SetProperty(ref _lastComment, value);
                RaisePropertyChanged(nameof(IsLastCommentVisible)); // LastComment only influences IsLastCommentVisible
            }
        }

        public string NoOfIssues
        {
            get => _noOfIssues;
            private set
            {
                SetProperty(ref _noOfIssues, value);
                RaisePropertyChanged(nameof(IsIssuesVisible)); // NumberOfIssues only influences IsIssuesVisible
            }
        }

        public bool IsIssuesAvailable
        {
            get => _isIssuesAvailable;
            private set => SetProperty(ref _isIssuesAvailable, value);
        }

        public bool IsiOS => Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS;

        public bool IsDocumentsVisible => DocumentViewModels?.Count > 0;

        public bool IsLastCommentVisible => !string.IsNullOrEmpty(LastComment);

        public bool IsIssuesVisible => !string.IsNullOrEmpty(NoOfIssues) && IsIssuesAvailable;

        /// <summary>
        /// On tablets the focus event is published first so listeners get this line's SystemId
        /// before navigation starts.
        /// </summary>
        protected override Task NavigateToDetails()
        {
            if (AppDevice.IsTablet())
            {
                Essentials.EventAggregator.GetEvent<TabletFocusChecklistCopyLine>().Publish(Entity.SystemId);
            }

            // The dependency manager and project id are added to NavigateToDetailsParameters
            // before any base navigation call reads them.
            NavigateToDetailsParameters
                .Add(NavigationParameterName.ChecklistDependencyMgt, _checklistDependencyMgt)
                .Add(NavigationParameterName.Project, _projectId);

            if (AppDevice.IsTablet()) // Workaround, if called from the base - the details parameters are not specified
            {
                base.NavigateToDetails();
            }

            return base.NavigateToDetails();
        }

        /// <summary>
        /// Refreshes LastModified and ModificationStatus from the stored record before Save(true),
        /// keeping the edited answer fields of the in-memory entity. GetById is assumed to find the
        /// line; a null result would throw here.
        /// </summary>
        private void saveChanges()
        {
            var checklistCopyLine = EntityRepository.GetById(Entity.SystemId);
            Entity.LastModified = checklistCopyLine.LastModified;
            Entity.ModificationStatus = checklistCopyLine.ModificationStatus;

            Save(true);
            // On tablets the line's SystemId is published through TabletChecklistCopyLineUpdated
            // so subscribers can react to the saved change.
            if (AppDevice.IsTablet())
            {
                Essentials.EventAggregator.GetEvent<TabletChecklistCopyLineUpdated>().Publish(Entity.SystemId);
            }
        }

        /// <summary>
        /// The same parameters serve both paths: tablets publish a TabletGoForwardRequested with
        /// the page key, phones navigate directly.
        /// </summary>
        private async Task navigateToDocuments()
        {
            var parameters = new NavigationParameters()
                .Add(NavigationParameterName.Project, _projectId)
                .Add(Base.App.Service.Other.NavigationParameterNameBase.SystemId, Entity.SystemId)
                .Add(Base.App.Service.Other.NavigationParameterNameBase.IsEditable, IsEditable);

            if (AppDevice.IsTablet())
            {
                NavigationInfo navigationInfo = new NavigationInfo()
                { UiExperience = UiExperience.ChecklistCopyLineDocumentsPage.ToString(), Parameters = parameters };
                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
                return;
            }

            await NavigationService.NavigateAsync(UiExperience.ChecklistCopyLineDocumentsPage.ToString(), parameters);
        }

        /// <summary>
        /// Passes the line's Description as the page title; unlike the documents page, no project
        /// id is sent.
        /// </summary>
        private async Task navigateToComments()
        {
            var parameters = new NavigationParameters()
                .Add(Base.App.Service.Other.NavigationParameterNameBase.SystemId, Entity.SystemId)
                .Add(Base.App.Service.Other.NavigationParameterNameBase.IsEditable, IsEditable)
                .Add(Base.App.Service.Other.NavigationParameterNameBase.Title, Entity.Description);

            if (AppDevice.IsTablet())
            {
                NavigationInfo navigationInfo = new NavigationInfo()
                { UiExperience = UiExperience.ChecklistCopyLineCommentsPage.ToString(), Parameters = parameters };
                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
                return;
            }

            await NavigationService.NavigateAsync(UiExperience.ChecklistCopyLineCommentsPage, parameters);
        }

        /// <summary>
        /// LinkedToType together with SystemId identify this line as the owner of the issues to
        /// list.
        /// </summary>
        private async Task navigateToIssues()
        {
            var parameters = new NavigationParameters()
                .Add(NavigationParameterName.Project, _projectId)
                .Add(NavigationParameterName.LinkedToType, LinkedToType.ChecklistCopyLine)
                .Add(Base.App.Service.Other.NavigationParameterNameBase.SystemId, Entity.SystemId)
                .Add(Base.App.Service.Other.NavigationParameterNameBase.IsEditable, IsEditable);
            if (AppDevice.IsTablet())
            {
                NavigationInfo navigationInfo = new NavigationInfo()
                { UiExperience = UiExperience.IssuesPage.ToString(), Parameters = parameters };
                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
                return;
            }

            await NavigationService.NavigateAsync(UiExperience.IssuesPage, parameters);
        }

        /// <summary>
        /// Sends the same link identifiers as navigateToIssues but no IsEditable flag.
        /// </summary>
        private async Task navigateToIssueCreationPage()
        {
            var parameters = new NavigationParameters().Add(NavigationParameterName.Project, _projectId)
                .Add(NavigationParameterName.LinkedToType, LinkedToType.ChecklistCopyLine)
                .Add(Base.App.Service.Other.NavigationParameterNameBase.SystemId, Entity.SystemId);
            if (AppDevice.IsTablet())
            {
                NavigationInfo navigationInfo = new NavigationInfo()
                { UiExperience = UiExperience.IssueCreationDetailsPage.ToString(), Parameters = parameters };
                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navigationInfo);
                return;
            }

            await NavigationService.NavigateAsync(UiExperience.IssueCreationDetailsPage, parameters);
        }

        /// <summary>
        /// Only the first document group from the ribbon is shown; with no groups, the current
        /// collection is left untouched instead of cleared.
        /// </summary>
        private void initDocumentViewModels()
        {
            var documentViewModel = _documentsRibbonViewModel.GroupedDocumentViewModels.FirstOrDefault();
            if (documentViewModel == null)
            {
                return;
            }

            DocumentViewModels = documentViewModel;
        }

        /// <summary>
        /// Takes the newest comment by CreationDate; with no comments, or an empty newest comment,
        /// LastComment becomes an empty string rather than null.
        /// </summary>
        private void updateLastComment()
        {
            var result = _checklistCopyLineCommentRepository.FindSet(x =>
                    x.ChecklistCopyLineId == Entity.SystemId)
                .OrderByDescending(x => x.CreationDate).FirstOrDefault();

            LastComment = !string.IsNullOrEmpty(result?.Comment) ? result.Comment : string.Empty;
        }

        /// <summary>
        /// Counts issue links whose LinkedToType is ChecklistCopyLine and whose LinkedToId is this
        /// line's SystemId.
        /// </summary>
        private void updateNoOfIssues()
        {
            int noOfIssues = _issueLinkRepository.Count(x =>
                         x.LinkedToType ==
                         LinkedToType.ChecklistCopyLine &&
                         x.LinkedToId == Entity.SystemId);
            // For example, 0 gives an empty string so IsIssuesVisible is false, 1 gives "1 " plus
            // _res.Issue, and 3 gives "3 " plus _res.Issues.
            NoOfIssues = noOfIssues > 0
                ? $"{noOfIssues} {(noOfIssues == 1 ? _res.Issue : _res.Issues)}"
                : string.Empty;
        }

        /// <summary>
        /// Shows an action sheet offering camera or library; cancelling returns a string matching
        /// neither choice, so nothing runs.
        /// </summary>
        private async Task selectOption()
        {
            var availableOption = await Essentials.PageDialogService.DisplayActionSheetAsync(
                _res.Photo, _res.Cancel, null, _res.Camera, _res.Library);

            // Each choice runs only when the ribbon allows it; otherwise the selection is ignored
            // without feedback.
            if (availableOption == _res.Camera && _documentsRibbonViewModel.CanTakePhoto)
            {
                _documentsRibbonViewModel.TakePhotoCommand.Execute();
            }

            if (availableOption == _res.Library && _documentsRibbonViewModel.IsAttachFileButtonVisible)
            {
                _documentsRibbonViewModel.AttachFileCommand.Execute();
            }
        }

        /// <summary>
        /// Orders lines by ascending LineNo; equal line numbers are before each other in neither
        /// direction.
        /// </summary>
        protected override bool ABeforeB(ChecklistCopyLineViewModel a, ChecklistCopyLineViewModel b)
            => a.Entity.LineNo.CompareTo(b.Entity.LineNo) < 0;

        /// <summary>
        /// Explicit interface implementation forwarding to the inherited IsExpanded property.
        /// </summary>
        bool ISelectable.IsExpanded
        {
            get => IsExpanded;
            set => IsExpanded = value;
        }
    }
}
