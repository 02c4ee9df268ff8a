/*
 * Backs a popup for editing an issue's detailed description. Initialize copies in the text passed
 * under the DetailedDescription key, and SaveCommand hands the edited text back under that same
 * key when navigating back.
 */
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class IssueDetailedDescriptionEditorPopupPageViewModel : PopupBasePageViewModel, IInitialize
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private string _detailedDescription;
        private readonly INavigationService _navigationService;

        public
            IssueDetailedDescriptionEditorPopupPageViewModel(IViewModelEssentials viewModelEssentials,
                INavigationService navigationService)
            : base(viewModelEssentials, navigationService)
        {
            // Kept here as well as passed to the base class, because saveDetailedDescription
            // navigates back through it.
            _navigationService = navigationService;
            SaveCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(saveDetailedDescription);
        }

        public DelegateCommand SaveCommand { get; }
        public override string Title => _res.DetailedDescription;

        public string DetailedDescription
        {
            get => _detailedDescription;
            set => SetProperty(ref _detailedDescription, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // When the key is absent, DetailedDescription stays unset (null) and the editor opens
            // empty.
            if (!parameters.TryGetValue<string>(NavigationParameterName.DetailedDescription.ToString(),
                    out var detailedDescription)) return;

            DetailedDescription = detailedDescription;
        }

        private async Task saveDetailedDescription()
        {
            // The edited text, possibly null, travels only as a GoBackAsync parameter, so the
            // previous page must read it from its navigation parameters.
            var parameters = new NavigationParameters()
                .Add(NavigationParameterName.DetailedDescription, DetailedDescription);

            await _navigationService.GoBackAsync(parameters);
        }
    }
}
