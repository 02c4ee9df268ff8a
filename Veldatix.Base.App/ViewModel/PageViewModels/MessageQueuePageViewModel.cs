/*
 * Exposes the message queue progress reporter to the view. A tap on a queue entry opens the
 * details page, with that entry passed under the QueueItemStatus parameter key.
 */
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Other;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    public class MessageQueuePageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;

        public MessageQueuePageViewModel(IMessageQueueProgressReporter messageQueueProgressReporter, INavigationService navigationService)
        {
            MessageQueueProgressReporter = messageQueueProgressReporter;
            _navigationService = navigationService;
            // The handler takes object, which the typed command accepts through delegate parameter
            // variance.
            Tapped = new DelegateCommand<QueueItemStatus>(tapped);
        }

        public IMessageQueueProgressReporter MessageQueueProgressReporter { get; }

        public DelegateCommand<QueueItemStatus> Tapped { get; }

        private void tapped(object queueItemStatus)
        {
            var navParam = new NavigationParameters {{NavigationParameterNameBase.QueueItemStatus.ToString(), queueItemStatus}};
            // The arguments request non-modal, animated navigation. The details page reads the
            // entry back under the same key.
            _navigationService.NavigateAsync(UiExperienceBase.MessageQueueDetailsPage.ToString(), navParam, false, true);
        }
    }
}
