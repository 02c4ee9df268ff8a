/*
 * Base for filter popups that edit the single stored UserSettings record. The constructor loads
 * the first settings row; when the store is empty, it inserts a new one and reads it back, so
 * derived classes always work on a stored instance. Save writes the settings only when they differ
 * from the stored row, then runs the SafeAdditionalSettings hook and closes the popup. Reset first
 * lets the subclass restore defaults through DefaultUserSettings and then saves and closes in the
 * same way.
 */
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Prism.Commands;
using Prism.Navigation;
using System.Linq;

namespace Veldatix.Torvalix.App.ViewModel.PageViewModels
{
    public abstract class FilterPopupPageViewModelBase : PopupBasePageViewModel
    {
        #region members

        protected readonly UserSettings UserSettings;
        protected readonly IEnumDictionary EnumDictionary;

        private readonly IUserSettingsRepository _userSettingsRepository;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        #endregion

        #region ctors

        protected FilterPopupPageViewModelBase(IViewModelEssentials viewModelEssentials, INavigationService navigationService,
                IUserSettingsRepository userSettingsRepository, IEnumDictionary enumDictionary) :
            base(viewModelEssentials, navigationService)
        {
            _userSettingsRepository = userSettingsRepository;

            UserSettings = _userSettingsRepository.FindAll().FirstOrDefault();
            EnumDictionary = enumDictionary;

            if (UserSettings == null)
            {
                UserSettings = new UserSettings();
                _userSettingsRepository.Insert(UserSettings);
                // Read back after the insert so that UserSettings is the instance the repository
                // returns, not the one just constructed.
                UserSettings = _userSettingsRepository.FindAll().First();
            }

            SaveCommand = new DelegateCommand(saveFilter);
            ResetCommand = new DelegateCommand(resetFilter);
        }

        #endregion

        #region commands

        public DelegateCommand SaveCommand { get; }
        public DelegateCommand ResetCommand { get; }

        #endregion

        #region properties

        public override string Title => _res.Filter;

        #endregion

        #region methods

        /// <summary>
        /// Subclasses reset their filter fields on UserSettings in place. resetFilter calls this
        /// before saving.
        /// </summary>
        public abstract void DefaultUserSettings();

        /// <summary>
        /// Runs after the settings row has been checked and saved, on both save and reset. The
        /// default does nothing.
        /// </summary>
        protected virtual void SafeAdditionalSettings()
        {
        }

        private void safeUserSettings()
        {
            // The stored row is loaded fresh for comparison, so Modify is only called when
            // BecameDirty reports a change. A save with nothing edited writes nothing.
            var defaultOne = _userSettingsRepository.FindAll().First();
            if (UserSettings.BecameDirty(defaultOne))
                _userSettingsRepository.Modify(UserSettings);

            SafeAdditionalSettings();
        }

        private void saveFilter()
        {
            safeUserSettings();

            NavigateBackCommand.Execute();
        }

        private void resetFilter()
        {
            DefaultUserSettings();
            safeUserSettings();

            NavigateBackCommand.Execute();
        }

        #endregion
    }
}
