/*
 * Runs this app's pulls and posts for projects, applications, get-orders and purchase orders on
 * top of the base main replicator. Each pull returns quietly unless authorization is still
 * complete. Otherwise it repairs the setup company, then refreshes features under a shared lock,
 * and refreshes common data too when features changed. Finally it pulls and saves under a lock for
 * its own kind. The locks are static, so they hold across all instances. Post methods hand the
 * work straight to the matching replicator, with no authorization check or lock.
 */
using System;
using System.Threading;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using Task = System.Threading.Tasks.Task;

namespace Veldatix.Torvalix.App.Replicator
{
    public class MainReplicator : Base.App.Replicator.MainReplicator, IAppMainReplicator
    {
        private readonly IAppFeatureReplicator _appFeatureReplicator;
        /// <summary>
        /// The `Lazy` wrappers mean each replicator is created only when it is first used.
        /// </summary>
        private readonly Lazy<IProjectReplicator> _projectReplicator;
        private readonly Lazy<IApplicationReplicator> _applicationReplicator;
        private readonly Lazy<IPurchaseOrderReplicator> _purchaseOrderReplicator;
        private readonly Lazy<IGetOrderReplicator> _getOrderReplicator;
        private readonly IAuthorizationService _authorizationService;

        /// <summary>
        /// Static and with a count of one: only one caller at a time across the whole process.
        /// </summary>
        private static readonly SemaphoreSlim _commonDataSemaphore = new SemaphoreSlim(1, 1);
        private static readonly SemaphoreSlim _projectSemaphore = new SemaphoreSlim(1, 1);
        private static readonly SemaphoreSlim _applicationSemaphore = new SemaphoreSlim(1, 1);
        private static readonly SemaphoreSlim _getOrderSemaphore = new SemaphoreSlim(1, 1);

        public MainReplicator(ICommonDataReplicator commonDataReplicator,
            IAppFeatureReplicator appFeatureReplicator,
            IDocumentContentsReplicator documentContentsReplicator,
            Lazy<IProjectReplicator> projectReplicator,
            Lazy<IApplicationReplicator> applicationReplicator,
            Lazy<IPurchaseOrderReplicator> purchaseOrderReplicator,
            Lazy<IGetOrderReplicator> getOrderReplicator,
            INotificationService notificationService,
            IAuthorizationService authorizationService) : base(commonDataReplicator,
            appFeatureReplicator,
            notificationService,
            documentContentsReplicator,
            authorizationService)
        {
            _appFeatureReplicator = appFeatureReplicator;
            _projectReplicator = projectReplicator;
            _applicationReplicator = applicationReplicator;
            _purchaseOrderReplicator = purchaseOrderReplicator;
            _getOrderReplicator = getOrderReplicator;
            _authorizationService = authorizationService;
        }

        public async Task PullProjectsAsync()
        {
            // `removeApp` is true only for `CompleteAuthorization`; any other status ends the
            // method before anything is pulled.
            var removeApp = (LoginCheckStatus.CompleteAuthorization == await _authorizationService.IsAuthorizationStillValid());
            if (!removeApp)
            {
                return;
            }

            TryFix();
            // Common data is refreshed under its own lock before the project lock is taken.
            await pullCommonData();
            await _projectSemaphore.DoLockedAsync(async () =>
            {
                await _projectReplicator.Value.PullAsync();

                // The save runs on the thread pool but is awaited inside the lock, so it finishes
                // before the next project pull can start.
                await Task.Run(() =>
                {
                    _projectReplicator.Value.SaveToRepository();
                });
            });
        }

        /// <summary>
        /// Uses the same semaphore as `PullProjectsAsync`, so pulling one project and pulling all
        /// projects never overlap.
        /// </summary>
        public async Task PullProjectAsync([NotNull] Project project)
        {
            var removeApp = (LoginCheckStatus.CompleteAuthorization == await _authorizationService.IsAuthorizationStillValid());
            if (!removeApp)
            {
                return;
            }

            TryFix();
            await pullCommonData();
            await _projectSemaphore.DoLockedAsync(async () =>
            {
                await _projectReplicator.Value.PullAsync(project);

                await Task.Run(() =>
                {
                    _projectReplicator.Value.SaveToRepository();
                });
            });
        }

        /// <summary>
        /// Has its own semaphore, so an application pull can run at the same time as a project
        /// pull.
        /// </summary>
        public async Task PullApplicationsAsync([NotNull] Project project)
        {
            var removeApp = (LoginCheckStatus.CompleteAuthorization == await _authorizationService.IsAuthorizationStillValid());
            if (!removeApp)
            {
                return;
            }

            TryFix();
            await pullCommonData();
            await _applicationSemaphore.DoLockedAsync(async () =>
            {
                await _applicationReplicator.Value.PullAsync(project);

                await Task.Run(() =>
                {
                    _applicationReplicator.Value.SaveToRepository();
                });
            });
        }
        
        /// <summary>
        /// Locked separately from projects and applications.
        /// </summary>
        public async Task PullGetOrdersAsync([NotNull] Project project)
        {
            var removeApp = (LoginCheckStatus.CompleteAuthorization == await _authorizationService.IsAuthorizationStillValid());
            if (!removeApp)
            {
                return;
            }

            TryFix();
            await pullCommonData();
            await _getOrderSemaphore.DoLockedAsync(async () =>
            {
                await _getOrderReplicator.Value.PullAsync(project);

                await Task.Run(() =>
                {
                    _getOrderReplicator.Value.SaveToRepository();
                });
            });
       }

        public void PostProject(Guid? projectId)
        {
            _projectReplicator.Value.Post(projectId);
        }

        public void PostApplication(Guid? applicationId)
        {
            _applicationReplicator.Value.Post(applicationId);
        }
        
        /// <summary>
        /// Creates the application by posting the purchase order through the purchase-order
        /// replicator.
        /// </summary>
        public void CreateApplication(Guid? purchaseOrderId)
        {
            _purchaseOrderReplicator.Value.Post(purchaseOrderId);
        }

        public void AddExtraReceipt(ExtraReceipt extraReceipt)
        {
            _applicationReplicator.Value.AddExtraReceipt(extraReceipt);
        }

        public void PostGetOrder(Guid? getOrderId)
        {
            _getOrderReplicator.Value.Post(getOrderId);
        }

        private async Task pullCommonData()
        {
            await _commonDataSemaphore.DoLockedAsync(async () =>
            {
                await _appFeatureReplicator.PullAsync();
                await Task.Run(() =>
                {
                    _appFeatureReplicator.SaveToRepository();
                });
                // A full common-data pull with `true` runs only when the feature pull reported
                // changes.
                if (_appFeatureReplicator.AreFeaturesChanged)
                {
                    await PullCommonDataAsync(true);
                }
            });
        }

        /// <summary>
        /// Internal and static so that `CommonDataReplicator` can also call it. The cast needs
        /// `Application.Current` to be a Prism application, and it sits outside the try block.
        /// </summary>
        internal static void TryFix()
        {
            var appConfigRepository = ((PrismApplicationBase)Xamarin.Forms.Application.Current).Container.Resolve<IAppConfigRepository>();
            var config = appConfigRepository.Get(true);
            // An existing setup company is left as it is, so the token is parsed only while the
            // value is empty.
            if (!config.SetupCompany.IsNullOrEmpty()) return;
            try
            {
                var accessToken = config.AccessToken;
                // A JWT has three dot-separated segments, and the second one is the
                // base64url-encoded claims payload.
                var payload = accessToken.Split('.')[1];
                var payloadJson = System.Text.Encoding.UTF8.GetString(IdentityModel.Base64Url.Decode(payload));
                var payloadData = Newtonsoft.Json.Linq.JObject.Parse(payloadJson);
                // Reads the `EmployeeCompany` claim from the decoded JSON.
                var setupCompany = payloadData["EmployeeCompany"].Value<string>();
                config.SetupCompany = setupCompany;
                // Flushes the repository so that the updated setup company is stored.
                appConfigRepository.Flush();
            }
            catch (Exception) { }
        }
    }
}
