/*
 * Registers page and view-model pairs for Prism navigation on a container registry. RegisterTypes
 * registers the shared base pages first and then calls the subclass's RegisterAppNavTypes, so a
 * subclass supplies only its own pages, using the protected RegisterTypeForNavigation helper. Each
 * pair is keyed by the string form of a UiExperienceBase value, or by Prism's default name when no
 * value is given.
 */
using Prism.Ioc;
using Veldatix.Base.App.ViewModel.PageViewModels;
using Veldatix.Base.App.Views;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.PickerBase;
using Veldatix.Base.App.Pickers;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Base.App.Bootstrappers
{
    public abstract class NavigationTypesRegistrar
    {
        /// <summary>
        /// Held only to pass registrations through; set once by the constructor.
        /// </summary>
        private readonly IContainerRegistry _container;

        protected NavigationTypesRegistrar(IContainerRegistry container)
        {
            _container = container;
        }

        public void RegisterTypes()
        {
            // Base pages are registered before the app-specific ones added in the abstract hook.
            registerBaseNavTypes();
            RegisterAppNavTypes();
        }

        public abstract void RegisterAppNavTypes();

        private void registerBaseNavTypes()
        {
            RegisterTypeForNavigation<MainPage, MainPageViewModel>(UiExperienceBase.MainPage);
            RegisterTypeForNavigation<DetailsNavigationPage, DetailsNavigationPageViewModel>(UiExperienceBase.DetailsNavigation);
            RegisterTypeForNavigation<LoginPage, LoginPageViewModel>(UiExperienceBase.Login);

            RegisterTypeForNavigation<CommonDataItemsPopupPage, CommonDataItemsPopupPageViewModel>(UiExperienceBase.CommonDataItemsPopupPage);
            // No key is passed here, so this page gets Prism's default navigation name instead of
            // a UiExperienceBase value.
            RegisterTypeForNavigation<MessageQueuePage, MessageQueuePageViewModel>();
            RegisterTypeForNavigation<MessageQueueDetailsPage, MessageQueueDetailsPageViewModel>(UiExperienceBase.MessageQueueDetailsPage);
            RegisterTypeForNavigation<PhotoEditPage, PhotoEditPageViewModel>(UiExperienceBase.PhotoEditPage);

            RegisterTypeForNavigation<EnumsPickerPopupPage, EnumsPickerPopupPageViewModel>(UiExperienceBase.EnumsPickerPopup);
            RegisterTypeForNavigation<ItemsPickerPopupPage, ItemsPickerPopupPageViewModel>(UiExperienceBase.ItemsPickerPopup);
            RegisterTypeForNavigation<ProgressBarPopupPage, ProgressBarPopupPageViewModel>(UiExperienceBase.ProgressBarPopup);
        }

        /// <summary>
        /// The optional key is turned into the navigation name with ToString; a null argument
        /// yields a null name through the null-conditional operator.
        /// </summary>
        protected void RegisterTypeForNavigation<TPage, TViewModel>(UiExperienceBase uiExperience = null) where TPage : Xamarin.Forms.Page where TViewModel : class
        {
            _container.RegisterForNavigation<TPage, TViewModel>(uiExperience?.ToString());
        }
    }
}
