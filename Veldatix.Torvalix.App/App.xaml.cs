/*
 * Wires the app's start-up, Prism type registration and global feedback to the user. The
 * constructor resolves the notification service and resource strings, then subscribes to camera,
 * photo and message events through the event aggregator. A CameraOpened event only sets a flag,
 * which OnResume turns into a single "processing" toast. Photo results show toasts and ShowMessage
 * shows an alert on MainPage.
 */
using Veldatix.Base.App;
using Veldatix.Base.App.Interface.Messages;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Loggers;
using Veldatix.Base.App.Service.Other;
using Veldatix.Torvalix.App.Bootstrappers;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.App.Service.Loggers;
using Veldatix.Torvalix.App.Service.Other;
using Prism;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Veldatix.Torvalix.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : AppBase
    {
        private readonly INotificationService _notificationService;
        private readonly EmbeddedResources _res;
        /// <summary>
        /// Set by CameraOpened and cleared in OnResume, so the processing toast appears once per
        /// camera launch.
        /// </summary>
        private bool _isCameraOpened;

        public App(IPlatformInitializer platformInitializer = null,
            NavigationParameters parameters = null) : base(platformInitializer, parameters)
        {
            InitializeComponent();

            // Resolved after InitializeComponent; a null result is tolerated because every use
            // checks for it first.
            _notificationService = Current.Resolve<INotificationService>();
            _res = EmbeddedResources.Instance;

            var aggregator = Current.Resolve<IEventAggregator>();
            // Without an aggregator no handlers are subscribed, so no toasts or alerts are ever
            // shown.
            if (aggregator != null)
            {
                aggregator.GetEvent<CameraOpened>().Subscribe(setCameraOpenedFlag);
                aggregator.GetEvent<PhotoCompleted>().Subscribe(showPhotoCompletedToast);
                aggregator.GetEvent<PhotoCancelled>().Subscribe(showPhotoCancelledToast);

                aggregator.GetEvent<Interface.Messages.ShowMessage>().Subscribe(showMessage);
            }

            // The cast requires MainPage to be a FlyoutPage; any other page type throws
            // InvalidCastException here.
            if (AppDevice.IsTablet())
            {
                ((FlyoutPage)MainPage).FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
            }
        }

        /// <summary>
        /// Joins three UiExperience names with slashes into one navigation path: main page, then
        /// detail navigation, then projects page.
        /// </summary>
        public override string DefaultDeeplink { get; } = $"{UiExperience.MainPage}/" +
            $"{UiExperience.DetailsNavigation}/" +
            $"{UiExperience.ProjectsPage}";

        /// <summary> Registration of Types in IoC container </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            new Bootstrapper(containerRegistry).Execute();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Clearing the flag keeps later resumes without a new camera launch from repeating the
            // toast.
            if (_isCameraOpened && _notificationService != null)
            {
                _notificationService.ShowToastMessage(_res.msgPhotoIsBeingProcessed);
                _isCameraOpened = false;
            }
        }

        protected override AppCenterSetupBase GetAppCenterSetup() => new AppCenterSetup();

        private void setCameraOpenedFlag()
        {
            _isCameraOpened = true;
        }

        private void showPhotoCancelledToast()
        {
            _notificationService?.ShowToastMessage(_res.msgPhotoIsCancelled);
        }

        private void showPhotoCompletedToast()
        {
            _notificationService?.ShowToastMessage(_res.msgPhotoIsAdded);
        }

        private void showMessage(string message)
        {
            // Empty title and one OK button; the returned task is not awaited.
            MainPage.DisplayAlert("", message, "OK");
        }
    }
}
