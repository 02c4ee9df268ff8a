/*
 * Lets the user edit an issue's solution text in a popup. The text arrives as a navigation
 * parameter in Initialize and binds to Solution, and SaveCommand navigates back passing the edited
 * text under the same parameter name.
 */
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Other;
using Prism.Commands;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public class IssueSolutionEditorPopupPageViewModel : PopupBasePageViewModel, IInitialize
    {
        private readonly INavigationService _navigationService;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public IssueSolutionEditorPopupPageViewModel(IViewModelEssentials viewModelEssentials, INavigationService navigationService) : base(viewModelEssentials, navigationService)
        {
            _navigationService = navigationService;
            SaveCommand = viewModelEssentials.CommandFactory.CreateAwaitedCommand(saveSolution);
        }

        public DelegateCommand SaveCommand { get; }

        public override string Title => _res.Solution;

        private string _solution;

        public string Solution
        {
            get => _solution;
            set => SetProperty(ref _solution, value);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // Without a Solution parameter, the text keeps its current value, which is null on a
            // fresh instance.
            if (!parameters.TryGetValue<string>(NavigationParameterName.Solution.ToString(), out var solution))
            {
                return;
            }

            Solution = solution;
        }

        private async Task saveSolution()
        {
            // The edited text is sent back under the same parameter name it arrived with, even
            // when it is null or unchanged.
            var navigationParams = new NavigationParameters().Add(NavigationParameterName.Solution, Solution);
            await _navigationService.GoBackAsync(navigationParams);
        }
    }
}
