/*
 * Groups eight shared services into one object, each taken from the constructor and exposed
 * through a read-only property, so a view model can receive them all as a single dependency.
 */
using Prism.Events;
using Prism.Services;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.Interface.Services;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.ViewModel.Other;

public class ViewModelEssentials : IViewModelEssentials
{
    public IEventAggregator EventAggregator { get; }
    public IPageDialogService PageDialogService { get; }
    public ICommandFactory CommandFactory { get; }
    public INotificationService NotificationService { get; }
    public IDeviceService DeviceService { get; }
    public ILoggedMethodRunner LoggedMethodRunner { get; }
    public ILocalize Localize { get; }
    public IPreferences Preferences { get; }

    /// <summary>
    /// Stores each argument as given, with no null checks, so a null service stays null until a
    /// consumer reads that property.
    /// </summary>
    public ViewModelEssentials(IEventAggregator eventAggregator, 
        IPageDialogService pageDialogService,
        ICommandFactory commandFactory, 
        INotificationService notificationService,
        IDeviceService deviceService,
        ILoggedMethodRunner loggedMethodRunner,
        ILocalize localize,
        IPreferences preferences)
    {
        EventAggregator = eventAggregator;
        PageDialogService = pageDialogService;
        CommandFactory = commandFactory;
        NotificationService = notificationService;
        DeviceService = deviceService;
        LoggedMethodRunner = loggedMethodRunner;
        Localize = localize;
        Preferences = preferences;
    }
}
