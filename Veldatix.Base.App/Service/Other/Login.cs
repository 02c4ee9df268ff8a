/*
 * Exposes the signed-in user's details from the stored app config and derives login state from
 * them for data binding. ReFresh reloads the config and raises change notifications for the bound
 * properties, so it must be called after the stored config changes; the constructor calls it once.
 * IsNotLoggedIn and IsLoginExpired both require an invalid login and differ only in whether the
 * logout was flagged as manual.
 */
using System;
using Prism.Mvvm;
using Prism.Navigation;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Models;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.Service.Other
{
    public class Login : BindableBase, ILogin
    {
        private readonly IAppConfigRepository _appConfigRepository;
        private readonly IPreferences _preferences;
        private AppConfig _appConfig;
        private const int _defaultRefreshBeforeExpiryInMinutes = 5;

        public Login(
            IAppConfigRepository appConfigRepository,
            IPreferences preferences)
        {
            _appConfigRepository = appConfigRepository;
            _preferences = preferences;
            ReFresh();
        }

        public void ReFresh()
        {
            _appConfig = _appConfigRepository.Get();
            // Assumes Get returns a config. An empty ResourceNo is treated as a manual logout, so
            // the user shows as not logged in rather than expired.
            if (string.IsNullOrEmpty(_appConfig.ResourceNo))
            {
                _preferences.SetIsLogOutDoneManually(true);
            }
            RaisePropertyChanged(nameof(FullName));
            RaisePropertyChanged(nameof(UserName));
            RaisePropertyChanged(nameof(ResourceNo));
            RaisePropertyChanged(nameof(ResourceCompany));
            RaisePropertyChanged(nameof(EmployeeNo));
            RaisePropertyChanged(nameof(SetupCompany));
            RaisePropertyChanged(nameof(IsValid));
            RaisePropertyChanged(nameof(IsNotLoggedIn));
            RaisePropertyChanged(nameof(IsLoginExpired));
        }
        public INavigationService NavigationService { private get; set; }

        public string IdentityToken => _appConfig.IdentityToken;

        public string FullName => _appConfig.FullName;

        public string ResourceCompany => _appConfig.ResourceCompany;

        public string ResourceNo => _appConfig.ResourceNo;

        public string EmployeeNo => _appConfig.EmployeeNo;

        public string SetupCompany => _appConfig.SetupCompany;

        public string UserName => _appConfig.UserName;

        /// <summary>
        /// Compares against local time. A valid login needs a non-null token, a resource number,
        /// and a TokenExp that has not yet passed.
        /// </summary>
        public bool IsValid =>  _appConfig.AccessToken != null 
            && !string.IsNullOrEmpty(ResourceNo) 
            && DateTime.Now <= _appConfig.TokenExp;

        public bool IsNotLoggedIn  =>  _preferences.GetIsLogOutDoneManually() && !IsValid;

        public bool IsLoginExpired => !_preferences.GetIsLogOutDoneManually() && !IsValid;

        public bool IsAccessTokenExpired()
        {
            var appConfig = _appConfigRepository.Get(true);
            if (appConfig == null)
            {
                return true;
            }
            if (!string.IsNullOrEmpty(appConfig.AccessToken) && !string.IsNullOrEmpty(appConfig.ResourceNo))
            {
                // Reports expiry five minutes early, leaving time to refresh. With TokenExp 10:00,
                // at 9:56 the sum 10:01 is past it, so true is returned.
                return DateTime.Now.AddMinutes(_defaultRefreshBeforeExpiryInMinutes) >= appConfig.TokenExp;
            }

            // A missing token or resource number counts as expired.
            return true;
        }
    }
}
