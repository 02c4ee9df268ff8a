using Prism.Services;
using Veldatix.Base.App.Communicator;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.Sqlite;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Features;
using Xamarin.Essentials.Implementation;
using Xunit;
using SharedAppFeature = Veldatix.Base.Shared.Model.Models.AppFeature;

namespace Veldatix.Torvalix.App.Tests
{
    public class BaseAppRulesTests
    {
        /// <summary>
        /// Hands every caller the one AppConfig it holds and ignores suppressWarnings, and Flush
        /// writes nothing. A test changes the configuration by setting fields on Config, and the
        /// code under test sees them on its next Get.
        /// </summary>
        private class AppConfigRepository : IAppConfigRepository
        {
            public AppConfig Config { get; } = new AppConfig();

            public AppConfig Get(bool suppressWarnings = false) => Config;

            public void Flush()
            {
            }
        }

        [Fact]
        public void UrlsGoBelowTheProxysApiUnlessTheyNameAnApiVersion()
        {
            var appConfigRepository = new AppConfigRepository();
            appConfigRepository.Config.ProxyUrl = "http://127.0.0.1:5000/";
            var urlBuilder = new UrlBuilder(appConfigRepository);

            Assert.Equal("http://127.0.0.1:5000/api/v1/apps/VE9SVkFMSVg/appfeatures", urlBuilder.CreateUrl("apps/VE9SVkFMSVg/appfeatures"));
            Assert.Equal("http://127.0.0.1:5000/api/v2/versions", urlBuilder.CreateUrl("api/v2/versions"));
        }

        /// <summary>
        /// With the expiry three minutes away the login is still valid, but IsAccessTokenExpired
        /// already returns true because the refresh window is five minutes; with ten minutes away
        /// it returns false. Clearing the resource number makes the login invalid once ReFresh has
        /// run.
        /// </summary>
        [Fact]
        public void ALoginIsValidUntilItsTokenExpiresButIsRefreshedFiveMinutesBefore()
        {
            // Gives this test a new empty app data folder before the preferences implementation is
            // created.
            Xamarin.Essentials.FileSystem.AppDataDirectory = Directory.CreateTempSubdirectory().FullName;
            var appConfigRepository = new AppConfigRepository();
            appConfigRepository.Config.AccessToken = "token";
            appConfigRepository.Config.ResourceNo = "R0001";
            appConfigRepository.Config.TokenExp = DateTime.Now.AddMinutes(3);
            var login = new Login(appConfigRepository, new PreferencesImplementation());

            Assert.True(login.IsValid);
            Assert.True(login.IsAccessTokenExpired());

            appConfigRepository.Config.TokenExp = DateTime.Now.AddMinutes(10);
            Assert.False(login.IsAccessTokenExpired());

            appConfigRepository.Config.ResourceNo = "";
            login.ReFresh();
            Assert.False(login.IsValid);
        }

        /// <summary>
        /// Declares AppFeature, at version 1, as the only data model type handed to the test
        /// storage.
        /// </summary>
        private class AppModel : IAppModel
        {
            public int BaseDataModelVersion() => 1;
            public int AppDataModelVersion() => 1;
            public List<Type> BaseDataModelTypes() => new List<Type> { typeof(AppFeature) };
            public List<Type> AppDataModelTypes() => new List<Type>();
            public List<Type> DataModelTypes() => BaseDataModelTypes();
        }

        /// <summary>
        /// With no feature row the check is false, and it is still false for Base released at
        /// 1.5.0. Raising Base to 1.5.1 makes it true, so the version this check asks for lies
        /// above 1.5.0 and no higher than 1.5.1.
        /// </summary>
        [Fact]
        public void AFeatureIsAvailableWhenReleasedInAtLeastTheVersionAsked()
        {
            var storage = TestStorage.Create(new AppModel());
            // The table is created explicitly, because the test reads and writes it through the
            // repository.
            storage.CreateTable(typeof(AppFeature));
            var repository = new AppFeatureRepository(storage);
            var controller = new BaseFeatureController(repository);

            Assert.False(controller.IsReplicationMessageOptimizationAvailable());

            repository.Insert(new AppFeature { Id = "Base", State = FeatureState.Released, MajorVersion = 1, MinorVersion = 5 });
            Assert.False(controller.IsReplicationMessageOptimizationAvailable());

            // The stored row is fetched, given hotfix 1 and written back with Modify, so the next
            // check sees 1.5.1.
            var feature = repository.Get("Base");
            feature.HotfixVersion = 1;
            repository.Modify(feature);
            Assert.True(controller.IsReplicationMessageOptimizationAvailable());
        }

        /// <summary>
        /// The app knows one feature, TorvalixBase, at version 1.3.0, and lists no version for
        /// Base.
        /// </summary>
        private class FeatureVersions : FeatureVersionsFactory
        {
            protected override List<FeatureVersion> GetAppFeatureVersions() => new List<FeatureVersion>
            {
                new FeatureVersion { Id = new Veldatix.Torvalix.Shared.Model.Enums.FeatureIdentifier("TorvalixBase"), Version = new Version(1, 3, 0) }
            };
        }

        /// <summary>
        /// TorvalixBase sent at 1.5.2 is lowered to the known 1.3.0, and sent at 1.2 it stays 1.2.0
        /// because it is already below the cap. Base at 1.7 keeps 1.7.0 because the app names no
        /// version for it, and an unset hotfix reads as 0.
        /// </summary>
        [Fact]
        public void ServerFeatureVersionsAreCappedAtTheVersionTheAppKnows()
        {
            var calculator = new FeatureVersionCalculator(new FeatureVersions());
            var known = new SharedAppFeature { Id = "TorvalixBase", MajorVersion = 1, MinorVersion = 5, HotfixVersion = 2 };
            var older = new SharedAppFeature { Id = "TorvalixBase", MajorVersion = 1, MinorVersion = 2 };
            var unknown = new SharedAppFeature { Id = "Base", MajorVersion = 1, MinorVersion = 7 };

            calculator.ApplyVersion(known);
            calculator.ApplyVersion(older);
            calculator.ApplyVersion(unknown);

            Assert.Equal((1, 3, 0), (known.MajorVersion, known.MinorVersion, known.HotfixVersion));
            Assert.Equal((1, 2, 0), (older.MajorVersion, older.MinorVersion, older.HotfixVersion));
            Assert.Equal((1, 7, 0), (unknown.MajorVersion, unknown.MinorVersion, unknown.HotfixVersion));
        }
    }
}
