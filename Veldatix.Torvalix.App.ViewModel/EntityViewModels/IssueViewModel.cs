/*
 * Wraps one Issue for display and editing. It turns the issue's status into a picker index and a
 * label list, replaces empty description and solution texts with placeholders, and opens pickers
 * and editor popups for type, responsible person, description and solution. Status choices come
 * from one enum dictionary split in two: a Finished issue is offered only the Finished entry, and
 * any other issue is offered every entry except Finished. Deleting removes the issue's links and
 * then reports its Idx to the owner's callback. Opening details uses a tablet event on tablets and
 * the base navigation on other devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Navigation;
using Xamarin.Forms;
using AppDevice = Veldatix.Torvalix.App.Service.Other.AppDevice;
using Issue = Veldatix.Torvalix.App.Model.Models.Issue;
using Project = Veldatix.Torvalix.App.Model.Models.Project;
using Messages = Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.Shared.Model.Services;
using Prism.Commands;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class IssueViewModel : ComparableEntityViewModelBase<Issue, IssueViewModel>
    {
        #region dependencies

        private readonly EmbeddedResources _res;
        /// <summary>
        /// Only DeleteEntity reads Value, so the link repository is not resolved until an issue is
        /// deleted.
        /// </summary>
        private readonly Lazy<IIssueLinkRepository> _issueLinkRepository;
        private readonly ILocalize _localize;

        #endregion

        /// <summary>
        /// Optional callback that receives DateTime.Now when details are opened on a tablet; it is
        /// skipped when null.
        /// </summary>
        private readonly Action<DateTime?> _onTabletDetailsNavigated;

        /// <summary>
        /// Kept as well as being passed to the base, so that NavigateToDetails can forward it as
        /// the IsEditable parameter.
        /// </summary>
        private readonly bool _isEditable;
        /// <summary>
        /// Every status label except Finished, used while the issue is not Finished.
        /// </summary>
        private readonly Dictionary<IssueStatusType, string> _statusDictionary;
        /// <summary>
        /// Holds at most the Finished entry; StatusIndex, StatusList and StatusDescription use it
        /// while the issue is Finished.
        /// </summary>
        private readonly Dictionary<IssueStatusType, string> _statusDictionaryFinished;

        #region commands

        public DelegateCommand PickIssueTypeCommand { get; }
        public DelegateCommand PickResponsiblePersonCommand { get; }
        public DelegateCommand EditDetailedDescriptionCommand { get; }
        public DelegateCommand EditSolutionCommand { get; }

        #endregion

        public IssueViewModel(Issue entity, IViewModelEssentials viewModelEssentials, INavigationService navigationService,
            IIssueRepository issueRepository, Lazy<IIssueLinkRepository> issueLinkRepository, IEnumDictionary enumDictionary,
            ILocalize localize, bool isEditable, Action<int?> onAfterDeleteAction, Action<DateTime?> onTabletDetailsNavigated)
            : base(entity, viewModelEssentials, navigationService, issueRepository, UiExperience.IssueDetailsPage.ToString(), onAfterDeleteAction, isEditable)
        {
            _res = EmbeddedResources.Instance;
            _issueLinkRepository = issueLinkRepository;
            _localize = localize;
            _isEditable = isEditable;
            _onTabletDetailsNavigated = onTabletDetailsNavigated;
            // A finished issue stays finished; an open one is finished by posting it, so Finished is not offered to it.
            var statuses = enumDictionary.GetDictionary<IssueStatusType>();
            _statusDictionaryFinished = statuses.Where(x => x.Key == IssueStatusType.Finished).ToDictionary(x => x.Key, x => x.Value);
            _statusDictionary = statuses.Where(x => x.Key != IssueStatusType.Finished).ToDictionary(x => x.Key, x => x.Value);
            // Assigned before UpdateStatusList runs, because that method clears and refills this
            // collection and needs an instance.
            _statusList = new RangeObservableCollection<string>();
            UpdateStatusList();
            UpdateTexts();

            PickIssueTypeCommand = new DelegateCommand(pickIssueType);
            PickResponsiblePersonCommand = new DelegateCommand(pickResponsiblePerson);
            EditDetailedDescriptionCommand = new DelegateCommand(navigateToDetailedDescriptionPopup);
            EditSolutionCommand = new DelegateCommand(navigateToSolutionPopup);
        }

        #region Properties

        /// <summary>
        /// Returns the status's position in the same dictionary UpdateStatusList drew from. A
        /// Dictionary enumerates its Keys and Values in the same order, so the index lines up with
        /// StatusList. A status with no entry gives -1.
        /// </summary>
        public int StatusIndex
        {
            get => Entity.Status == IssueStatusType.Finished
                ? _statusDictionaryFinished.Keys.ToList().IndexOf(Entity.Status)
                : _statusDictionary.Keys.ToList().IndexOf(Entity.Status);
            set
            {
                // Negative values, such as the -1 a picker reports with no selection, are ignored,
                // so ElementAt never receives them.
                if (value < 0)
                    return;

                // Chooses from the list the getter used, so a Finished issue can only get Finished
                // back and an open issue only a non-Finished status.
                Entity.Status = Entity.Status == IssueStatusType.Finished
                    ? _statusDictionaryFinished.ElementAt(value).Key
                    : _statusDictionary.ElementAt(value).Key;

                RaisePropertyChanged(nameof(StatusIndex));
            }
        }
        
        private RangeObservableCollection<string> _statusList;

        public RangeObservableCollection<string> StatusList
        {
            get => _statusList;
            private set => SetProperty(ref _statusList, value);
        }

        /// <summary>
        /// Looks up the label for the current status in the matching dictionary and returns an
        /// empty string when that status has no entry.
        /// </summary>
        public string StatusDescription =>
            Entity.Status == IssueStatusType.Finished
                ? _statusDictionaryFinished.TryGetValue(Entity.Status, out var val) == false
                    ? string.Empty
                    : val
                : _statusDictionary.TryGetValue(Entity.Status, out string val2) == false
                    ? string.Empty
                    : val2;

        private string _issueTypeDescription;

        public string IssueTypeDescription
        {
            get => _issueTypeDescription;
            set => SetProperty(ref _issueTypeDescription, value);
        }

        private string _responsiblePersonName;

        public string ResponsiblePersonName
        {
            get => _responsiblePersonName;
            set => SetProperty(ref _responsiblePersonName, value);
        }

        private string _detailedDescriptionText;

        public string DetailedDescriptionText
        {
            get => _detailedDescriptionText;
            set => SetProperty(ref _detailedDescriptionText, value);
        }

        private string _solutionText;

        public string SolutionText
        {
            get => _solutionText;
            set => SetProperty(ref _solutionText, value);
        }

        private bool _isDeleteAllowed;

        public bool IsDeleteAllowed
        {
            get => _isDeleteAllowed;
            set => SetProperty(ref _isDeleteAllowed, value);
        }

        /// <summary>
        /// Puts the localized deadline label and a colon before the deadline.
        /// ToConvertedDayNameFormat formats the deadline relative to today, using the translation
        /// and region cultures.
        /// </summary>
        public string SolutionDeadline =>
            $"{_res.Deadline}: {Entity.SolutionDeadline.ToConvertedDayNameFormat(DateTime.Today, _localize.TranslationCultureInfo, _localize.RegionCultureInfo, true, _res.Today, false)}";

        public Color StatusColor => GetStatusColor(Entity);

        #endregion

        /// <summary>
        /// Static, so callers can color an Issue without a view model. Created, Confirmed and
        /// Finished each get their own color, and any other status gets LightGray.
        /// </summary>
        public static Color GetStatusColor(Issue issue) =>
            issue.Status switch
            {
                IssueStatusType.Created => Color.LightCoral,
                IssueStatusType.Confirmed => Color.Orange,
                IssueStatusType.Finished => Color.LightGreen,
                _ => Color.LightGray
            };

        /// <summary>
        /// Refills the existing collection instead of assigning a new one, so bindings keep the
        /// same instance. Call it after Entity.Status moves into or out of Finished.
        /// </summary>
        public void UpdateStatusList()
        {
            StatusList.Clear(); 
            StatusList.AddRange(Entity.Status == IssueStatusType.Finished
                ? _statusDictionaryFinished.Values
                : _statusDictionary.Values);
        }

        /// <summary>
        /// A null or empty text becomes three spaces, so neither displayed text is ever empty; the
        /// popups still receive the raw Entity values.
        /// </summary>
        public void UpdateTexts()
        {
            DetailedDescriptionText = string.IsNullOrEmpty(Entity.DetailedDescription)
                ? "   "
                : Entity.DetailedDescription;
            SolutionText = string.IsNullOrEmpty(Entity.Solution) ? "   " : Entity.Solution;
        }

        /// <summary>
        /// The delete command can run only while IsDeleteAllowed is true.
        /// </summary>
        protected override bool CanExecuteDelete()
        {
            return IsDeleteAllowed;
        }

        protected override void DeleteEntity()
        {
            // Checked again here, so a delete that bypasses the command shows an error alert and
            // touches no links; the alert is not awaited.
            if (IsDeleteAllowed == false)
            {
                Essentials.PageDialogService.DisplayAlertAsync(_res.Error, _res.msgIssueCannotBeDeleted, _res.OK);

                return;
            }

            // For every link whose IssueId is this issue, this issue is removed from the linked
            // target named by LinkedToType and LinkedToId. Example: an issue linked to two targets
            // makes two DeleteLinkedIssues calls, each with a one-item list holding
            // Entity.SystemId.
            var issueLinkList = _issueLinkRepository.Value.FindSet(x => x.IssueId == Entity.SystemId);
            foreach (var issueLink in issueLinkList)
            {
                _issueLinkRepository.Value.DeleteLinkedIssues(issueLink.LinkedToType, issueLink.LinkedToId,
                    new List<Guid?> {Entity.SystemId});
            }

            // Reports the Idx once the links are gone; nothing happens if no callback was given.
            OnAfterDeleteAction?.Invoke(Entity.Idx);
        }

        protected override System.Threading.Tasks.Task NavigateToDetails()
        {
            // Adds the title to the shared details parameters, falling back to the generic issue
            // label when Description is null or empty, together with the project and editability.
            NavigateToDetailsParameters
                .Add(NavigationParameterNameBase.Title,
                    Entity.Description.IsNullOrEmpty() ? _res.Issue : Entity.Description)
                .Add(NavigationParameterName.Project, Entity.ProjectId)
                .Add(NavigationParameterNameBase.IsEditable, _isEditable);

            // On a tablet, the details page is requested through the event aggregator with
            // SystemId added, and a completed task is returned without calling the base.
            if (AppDevice.IsTablet())
            {
                NavigateToDetailsParameters
                    .Add(NavigationParameterNameBase.SystemId, Entity.SystemId);

                var navigationInfo = new Messages.NavigationInfo
                {
                    UiExperience = UiExperience.IssueDetailsPage.ToString(),
                    Parameters = NavigateToDetailsParameters
                };

                Essentials.EventAggregator.GetEvent<Messages.TabletGoForwardRequested>()
                    .Publish(navigationInfo);

                //Detail view'e gidince buradan takibe başlayalım.
                _onTabletDetailsNavigated?.Invoke(DateTime.Now);

                return System.Threading.Tasks.Task.FromResult(true);
            }


            // On other devices, the base navigation takes over with the parameters built above.
            return base.NavigateToDetails();
        }

        private void pickIssueType()
        {
            // Starts the navigation without awaiting it; the chosen type is not read in this
            // method.
            NavigationService.NavigateAsync(
                UiExperience.IssueTypePickerPopup.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterNameBase.IncludeNone, true));
        }

        private void pickResponsiblePerson()
        {
            // Passes the issue's ProjectId and IncludeNone set to true; the navigation is not
            // awaited.
            NavigationService.NavigateAsync(UiExperience.ResponsiblePersonPickerPopup.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterName.Project, Entity.ProjectId)
                    .Add(NavigationParameterNameBase.IncludeNone, true));
        }

        private void navigateToDetailedDescriptionPopup()
        {
            // Sends the raw DetailedDescription, which may be null, rather than the placeholder
            // text. The null and false arguments leave modal mode unspecified and turn off the
            // animation.
            NavigationService.NavigateAsync(UiExperience.DetailedDescriptionPopupPage.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterName.DetailedDescription, Entity.DetailedDescription), null, false);
        }


        private void navigateToSolutionPopup()
        {
            // Follows the description popup's pattern, sending the raw Entity.Solution.
            NavigationService.NavigateAsync(UiExperience.SolutionPopupPage.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterName.Solution, Entity.Solution), null, false);
        }
    }
}
