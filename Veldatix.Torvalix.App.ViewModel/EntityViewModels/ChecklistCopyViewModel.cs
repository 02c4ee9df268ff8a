/*
 * Wraps a checklist copy for list display and for linking it to a project, plots or elements. It
 * shows the description, and shows the status as a picker index, a translated text and a colour.
 * Details navigation on a tablet publishes a forward request event and reports the time to a
 * callback; on other devices it uses base navigation to the lines page. LinkCommand runs
 * linkEntities inside the logged user-action runner. linkEntities first calls getCurrentLinkInfo,
 * which refreshes the project number, plot numbers, element codes and two availability flags. It
 * then shows an action sheet and opens the matching picker popup, which reads those fields, so the
 * refresh must come first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Commands;
using Prism.Navigation;
using Veldatix.Torvalix.App.Service.Other;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.Shared.Model.Enums;
using LinkTypeEnum = Veldatix.Base.Shared.Model.Enums.LinkedToType;

namespace Veldatix.Torvalix.App.ViewModel.EntityViewModels
{
    public class ChecklistCopyViewModel : ComparableEntityViewModelBase<ChecklistCopy, ChecklistCopyViewModel>, ISelectable
    {
        /// <summary>
        /// Supplies the fallback description text and the action sheet title and option labels,
        /// which linkEntities also compares the picked option against.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly IElementRepository _elementRepository;
        private readonly Veldatix.Base.App.Service.Localization.EnumDictionaryEntry<ChecklistCopyStatusType> _checklistCopyStatusTypes;
        private readonly Action<DateTime?> _onTabletDetailsNavigated;

        public ChecklistCopyViewModel(
            ChecklistCopy entity,
            IViewModelEssentials viewModelEssentials,
            INavigationService navigationService,
            IChecklistCopyRepository checklistCopyRepository,
            IChecklistCopyLinkRepository checklistCopyLinkRepository,
            IProjectRepository projectRepository,
            IPlotRepository plotRepository,
            IElementRepository elementRepository,
            IEnumDictionary enumDictionary,
            bool isEditable,
            Action<DateTime?> onTabletDetailsNavigated)
            : base(
                entity,
                viewModelEssentials,
                navigationService,
                checklistCopyRepository,
                UiExperience.ChecklistCopyLinesPage.ToString(),
                null,
                isEditable)
        {
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _projectRepository = projectRepository;
            _plotRepository = plotRepository;
            _elementRepository = elementRepository;
            // The entry is resolved once; its IndexOf, indexer and Translations share positions,
            // which keeps StatusIndex, StatusList and StatusDescription aligned.
            _checklistCopyStatusTypes = enumDictionary.GetEntry<ChecklistCopyStatusType>();
            _onTabletDetailsNavigated = onTabletDetailsNavigated;

            // The command wraps linkEntities through the factory's awaited-command helper.
            LinkCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(linkEntities);
        }

        public DelegateCommand LinkCommand { get; }

        /// <summary>
        /// A null description falls back to the localized NoDescription text.
        /// </summary>
        public string Description => Entity.Description ?? _res.NoDescription;

        public int StatusIndex
        {
            // Position of the entity's current status within the enum entry, the same position the
            // picker uses in StatusList.
            get => _checklistCopyStatusTypes.IndexOf(Entity.Status);
            set
            {
                // A negative index is ignored, so the status stays unchanged and no change is
                // raised.
                if (value < 0) return;
                Entity.Status = _checklistCopyStatusTypes[value];
                // With no argument this notifies StatusIndex only; StatusDescription and
                // StatusColor get no notification of their own here.
                RaisePropertyChanged();
            }
        }

        public string[] StatusList => _checklistCopyStatusTypes.Translations;

        public string StatusDescription
        {
            // Reads the translation at the same position StatusIndex reports.
            get => _checklistCopyStatusTypes.Translations[StatusIndex];
        }

        public Color StatusColor => GetStatusColor(Entity);

        /// <summary>
        /// Static, so a ChecklistCopy can be coloured without a view model; the two named statuses
        /// get coral and green, and every other status gets light gray.
        /// </summary>
        public static Color GetStatusColor(ChecklistCopy checklist)
        {
            switch (checklist.Status)
            {
                case ChecklistCopyStatusType.Stoppet: return Color.LightCoral;
                case ChecklistCopyStatusType.Godkendt: return Color.LightGreen;
                default: return Color.LightGray;
            }
        }

        protected override Task NavigateToDetails()
        {
            // These parameters accumulate on the shared NavigateToDetailsParameters before either
            // path uses them.
            NavigateToDetailsParameters
                .Add(NavigationParameterNameBase.Title, Entity.Description)
                .Add(NavigationParameterName.Project, Entity.ProjectId)
                .Add(NavigationParameterNameBase.IsEditable, IsEditable);

            // Tablet path: the system id is added, the lines page is requested through the event
            // aggregator, the callback gets DateTime.Now, and a completed task is returned without
            // calling base navigation.
            if (AppDevice.IsTablet())
            {
                NavigateToDetailsParameters.Add(NavigationParameterNameBase.SystemId, Entity.SystemId);

                var navInfo = new NavigationInfo
                {
                    UiExperience = UiExperience.ChecklistCopyLinesPage.ToString(),
                    Parameters = NavigateToDetailsParameters
                };
                Essentials.EventAggregator.GetEvent<TabletGoForwardRequested>().Publish(navInfo);
                _onTabletDetailsNavigated(DateTime.Now);
                return Task.FromResult(true);
            }

            // Non-tablet path defers to base navigation using the lines page passed to the
            // constructor.
            return base.NavigateToDetails();
        }

        private void getCurrentLinkInfo()
        {
            // Loads all links for this copy once, then splits them by LinkedToType; for example,
            // links of types Project, Plot, Plot yield a project number, two plot numbers and no
            // element codes.
            var allLinks = _checklistCopyLinkRepository
                .FindSet(x => x.ChecklistCopyId == Entity.SystemId)
                .ToList();

            var projectLink = allLinks.FirstOrDefault(x => (LinkTypeEnum) x.LinkedToType == LinkTypeEnum.Project);
            // Only the first project link counts; with none, _projectNo is empty, which
            // pickProject turns into an empty array.
            _projectNo = projectLink != null ? _projectRepository.GetById(projectLink.LinkedToId).No : string.Empty;

            // Both lists are rebuilt on each call, so values from an earlier link command don't
            // carry over.
            _plotNos = new List<string>();
            foreach (var plotLink in allLinks.Where(x => (LinkTypeEnum) x.LinkedToType == LinkTypeEnum.Plot))
            {
                _plotNos.Add(_plotRepository.GetById(plotLink.LinkedToId).No);
            }

            _elementCodes = new List<string>();
            foreach (var elementLink in allLinks.Where(x => (LinkTypeEnum) x.LinkedToType == LinkTypeEnum.Element))
            {
                _elementCodes.Add(_elementRepository.GetById(elementLink.LinkedToId).Code);
            }

            // These flags ask whether the entity's project has any plots or elements at all,
            // whatever is linked now; they decide which options the action sheet shows.
            _projectHasPlots = _plotRepository.Exists(x => x.ProjectId == Entity.ProjectId);
            _projectHasElements = _elementRepository.Exists(x => x.ProjectId == Entity.ProjectId);
        }

        private string _projectNo;

        private IList<string> _plotNos;

        private IList<string> _elementCodes;

        private async Task linkEntities()
        {
            await Essentials.LoggedMethodRunner.ExecuteUserActionAsync(async () =>
            {
                getCurrentLinkInfo();
                
                // Project is always offered; Plots and Elements appear only when the project has
                // them.
                var linkOptions = new List<string> { _res.Project };
                if (_projectHasPlots) linkOptions.Add(_res.Plots);
                if (_projectHasElements) linkOptions.Add(_res.Elements);

                // No cancel or destructive button is given; any result that matches none of the
                // three labels opens nothing.
                var pickedOption = await Essentials.PageDialogService.DisplayActionSheetAsync(_res.Link, null, null, linkOptions.ToArray());

                if (pickedOption == _res.Project)
                {
                    pickProject();
                }

                if (pickedOption == _res.Elements)
                {
                    pickElements();
                }

                if (pickedOption == _res.Plots)
                {
                    pickPlots();
                }
            }, GetType().Name + "." + Global.GetCurrentMethodName());
        }

        private bool _projectHasPlots;

        private bool _projectHasElements;

        private void pickProject()
        {
            // The current project number goes as an array of zero or one element.
            var input = String.IsNullOrEmpty(_projectNo) ? Array.Empty<string>() : new[] {_projectNo};
            // The popup receives the checklist copy id, the project id and the currently linked
            // project numbers.
            NavigationService.NavigateAsync(UiExperience.ProjectsPickerPopup.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterName.ChecklistCopy, Entity.SystemId)
                    .Add(NavigationParameterName.Project, Entity.ProjectId)
                    .Add(NavigationParameterName.Projects, input));
        }

        private void pickElements()
        {
            // Same shape as pickProject, passing the currently linked element codes.
            NavigationService.NavigateAsync(UiExperience.ElementsPickerPopup.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterName.ChecklistCopy, Entity.SystemId)
                    .Add(NavigationParameterName.Project, Entity.ProjectId)
                    .Add(NavigationParameterName.Elements, _elementCodes));
        }

        private void pickPlots()
        {
            // Same shape as pickProject, passing the currently linked plot numbers.
            NavigationService.NavigateAsync(UiExperience.PlotsPickerPopup.ToString(),
                new NavigationParameters()
                    .Add(NavigationParameterName.ChecklistCopy, Entity.SystemId)
                    .Add(NavigationParameterName.Project, Entity.ProjectId)
                    .Add(NavigationParameterName.Plots, _plotNos));
        }

        #region ISelectable implementation

        /// <summary>
        /// Explicit interface implementation that forwards to the base IsExpanded state.
        /// </summary>
        bool ISelectable.IsExpanded
        {
            get => base.IsExpanded;
            set => base.IsExpanded = value;
        }

        #endregion
    }
}
