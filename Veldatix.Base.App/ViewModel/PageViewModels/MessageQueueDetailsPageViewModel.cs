/*
 * Shows one message queue entry that was handed over as a navigation parameter, with StackTrace
 * exposing its text form.
 */
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Service.Other;
using Prism.Mvvm;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.PageViewModels
{
    public class MessageQueueDetailsPageViewModel : BindableBase, INavigatedAware
    {
        private QueueItemStatus _queueItemStatus;

        public QueueItemStatus QueueItemStatus
        {
            get => _queueItemStatus;
            set => SetProperty(ref _queueItemStatus, value);
        }

        public string StackTrace => QueueItemStatus?.ToString();

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            QueueItemStatus = (QueueItemStatus) parameters[NavigationParameterNameBase.QueueItemStatus.ToString()];
            // StackTrace is computed from QueueItemStatus rather than stored, so the view has to
            // be told separately that it changed.
            RaisePropertyChanged(nameof(StackTrace));
        }
    }
}
