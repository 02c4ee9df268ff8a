/*
 * Bundles the Prism event, dialog and device services with the command factory, notification
 * service, logged method runner and Xamarin.Essentials preferences, so view models take them as
 * one constructor argument.
 */
using Prism.Events;
using Prism.Services;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.Interface.Services;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.ViewModel.Other
{
    public interface IViewModelEssentials
    {
        IEventAggregator EventAggregator { get; }
        IPageDialogService PageDialogService { get; }
        ICommandFactory CommandFactory { get; }
        INotificationService NotificationService { get; }
        IDeviceService DeviceService { get; }
        ILoggedMethodRunner LoggedMethodRunner { get; }
        IPreferences Preferences { get; }
    }
}
