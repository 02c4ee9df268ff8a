/*
 * Stores app-wide configuration as one entity: database version numbers, endpoints, demo flag,
 * identity provider and tokens, signed-in user details, version strings, timestamps and the device
 * id. Every setter stores its value through SetProperty, and the four DateTime setters first pass
 * the value through DateTimeToLocal. BecameDirty compares each property against an earlier copy so
 * callers can tell whether the record changed. UserDataSender reads UserName, AppVersion and
 * CommonDataLastSyncOn from it when it sends user data.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;
using System;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    /// <summary>
    /// The SQLite Table attribute maps this class to the BaseAppConfig table instead of a table
    /// named after the class.
    /// </summary>
    [Table("BaseAppConfig")]
    public class AppConfig : ModelBase
    {
        private string _id;
        private int _databaseVersionBase;
        private int _databaseVersionApp;
        private string _proxyUrl;
        private bool _demoMode;
        private IdentityProviderType _identityProviderType;
        private string _gapUrl;
        private string _identityToken;
        private string _refreshToken;
        private string _accessToken;
        private string _userName;
        private string _fullName;
        private string _resourceNo;
        private string _resourceCompany;
        private string _employeeNo;
        private string _setupCompany;
        private string _proxyVersion;
        private string _navVersion;
        private string _appVersion;
        /// <summary>
        /// The DateTime fields hold DateTime.MinValue until a value is assigned, and the enum
        /// fields hold their zero value.
        /// </summary>
        private DateTime _loginLastValidatedOn;
        private DateTime _commonDataLastSyncOn;
        private DateTime _tokenExp;
        private ImplementationStatus _implementationStatus;
        private string _deviceId;
        private DateTime _lastIntegrityCheckDate;

        public string Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        public int DatabaseVersionBase
        {
            get { return _databaseVersionBase; }
            set { SetProperty(ref _databaseVersionBase, value); }
        }
        public int DatabaseVersionApp
        {
            get { return _databaseVersionApp; }
            set { SetProperty(ref _databaseVersionApp, value); }
        }
        public string ProxyUrl
        {
            get { return _proxyUrl; }
            set { SetProperty(ref _proxyUrl, value); }
        }
        public bool DemoMode
        {
            get { return _demoMode; }
            set { SetProperty(ref _demoMode, value); }
        }
        public IdentityProviderType IdentityProviderType
        {
            get { return _identityProviderType; }
            set { SetProperty(ref _identityProviderType, value); }
        }
        public string GapUrl
        {
            get { return _gapUrl; }
            set { SetProperty(ref _gapUrl, value); }
        }
        public string IdentityToken
        {
            get { return _identityToken; }
            set { SetProperty(ref _identityToken, value); }
        }
        public string RefreshToken
        {
            get { return _refreshToken; }
            set { SetProperty(ref _refreshToken, value); }
        }
        public string AccessToken
        {
            get { return _accessToken; }
            set { SetProperty(ref _accessToken, value); }
        }
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }
        public string FullName
        {
            get { return _fullName; }
            set { SetProperty(ref _fullName, value); }
        }
        public string ResourceNo
        {
            get { return _resourceNo; }
            set { SetProperty(ref _resourceNo, value); }
        }
        public string ResourceCompany
        {
            get { return _resourceCompany; }
            set { SetProperty(ref _resourceCompany, value); }
        }
        public string EmployeeNo
        {
            get { return _employeeNo; }
            set { SetProperty(ref _employeeNo, value); }
        }
        public string SetupCompany
        {
            get { return _setupCompany; }
            set { SetProperty(ref _setupCompany, value); }
        }
        public string ProxyVersion
        {
            get { return _proxyVersion; }
            set { SetProperty(ref _proxyVersion, value); }
        }
        public string NavVersion
        {
            get { return _navVersion; }
            set { SetProperty(ref _navVersion, value); }
        }
        public string AppVersion
        {
            get { return _appVersion; }
            set { SetProperty(ref _appVersion, value); }
        }
        public DateTime LoginLastValidatedOn
        {
            get { return _loginLastValidatedOn; }
            // The stored value is the result of DateTimeToLocal, not the value assigned, so
            // reading the property back can give a different DateTime than the one set. The same
            // holds for CommonDataLastSyncOn, TokenExp and LastIntegrityCheckDate.
            set { SetProperty(ref _loginLastValidatedOn, DateTimeToLocal(value)); }
        }
        public DateTime CommonDataLastSyncOn
        {
            get { return _commonDataLastSyncOn; }
            set { SetProperty(ref _commonDataLastSyncOn, DateTimeToLocal(value)); }
        }
        public DateTime TokenExp
        {
            get { return _tokenExp; }
            set { SetProperty(ref _tokenExp, DateTimeToLocal(value)); }
        }
        public ImplementationStatus ImplementationStatus
        {
            get { return _implementationStatus; }
            set { SetProperty(ref _implementationStatus, value); }
        }

        public string DeviceId
        {
            get { return _deviceId; }
            set { SetProperty(ref _deviceId, value); }
        }

        public DateTime LastIntegrityCheckDate
        {
            get { return _lastIntegrityCheckDate; }
            set { SetProperty(ref _lastIntegrityCheckDate, DateTimeToLocal(value)); }
        }

        /// <summary>
        /// Returns true at the first property that differs from the earlier copy, and asks
        /// OtherwiseBecameDirty only when every property matches. For example, changing only
        /// AccessToken from "a" to "b" makes that check true and skips the rest. Strings compare by
        /// value, so null and an empty string count as different. DateTime inequality compares
        /// ticks only, so two values with equal ticks but a different Kind count as unchanged.
        /// </summary>
        public override bool BecameDirty(ModelBase original)
        {
            var orig = this.CastOrThrow<AppConfig>(original);
            return Id != orig.Id
                   || DatabaseVersionBase != orig.DatabaseVersionBase
                   || DatabaseVersionApp != orig.DatabaseVersionApp
                   || ProxyUrl != orig.ProxyUrl
                   || DemoMode != orig.DemoMode
                   || IdentityProviderType != orig.IdentityProviderType
                   || GapUrl != orig.GapUrl
                   || IdentityToken != orig.IdentityToken
                   || RefreshToken != orig.RefreshToken
                   || AccessToken != orig.AccessToken
                   || UserName != orig.UserName
                   || FullName != orig.FullName
                   || ResourceNo != orig.ResourceNo
                   || ResourceCompany != orig.ResourceCompany
                   || EmployeeNo != orig.EmployeeNo
                   || SetupCompany != orig.SetupCompany
                   || ProxyVersion != orig.ProxyVersion
                   || NavVersion != orig.NavVersion
                   || AppVersion != orig.AppVersion
                   || LoginLastValidatedOn != orig.LoginLastValidatedOn
                   || CommonDataLastSyncOn != orig.CommonDataLastSyncOn
                   || TokenExp != orig.TokenExp
                   || ImplementationStatus != orig.ImplementationStatus
                   || DeviceId != orig.DeviceId
                   || LastIntegrityCheckDate != orig.LastIntegrityCheckDate
                   || OtherwiseBecameDirty(orig);
        }
    }
}
