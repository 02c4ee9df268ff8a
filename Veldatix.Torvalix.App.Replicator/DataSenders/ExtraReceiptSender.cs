/*
 * Sends a queued item's JSON to the server through the Torvalix replication message replicator and
 * applies any extra receipts returned. On a successful response the Base64 payload is decoded into
 * an ApplicationDataComposite and handed to the application line replicator for the first
 * application in it. After that, ExtraReceiptAdded is published on the main thread. A failed
 * response goes to the base class's ProcessError with an empty title, and Send reports the item as
 * handled on every path.
 */
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Replicator.DataSenders;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Services;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.Replicator.DataSenders
{
    public class ExtraReceiptSender : DataSenderBase<ExtraReceipt>
    {
        private readonly IApplicationRepository _applicationRepository;
        private readonly ITorvalixReplicationMessageReplicator _torvalixReplicationMessageReplicator;
        private readonly IApplicationLineReplicator _applicationLineReplicator;
        private readonly IEventAggregator _eventAggregator;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ExtraReceiptSender(
            IApplicationRepository applicationRepository,
            ITorvalixReplicationMessageReplicator torvalixReplicationMessageReplicator,
            IApplicationLineReplicator applicationLineReplicator,
            IPageDialogService pageDialogService,
            IDeviceService deviceService,
            IEventAggregator eventAggregator,
            IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler) : base(pageDialogService, deviceService, replicationMessageErrorCodeHandler)
        {
            _applicationRepository = applicationRepository;
            _torvalixReplicationMessageReplicator = torvalixReplicationMessageReplicator;
            _applicationLineReplicator = applicationLineReplicator;
            _eventAggregator = eventAggregator;
        }

        public override async Task<bool> Send(IQueueItem item)
        {
            // The queued JSON is forwarded unchanged, which is why the payload type argument is
            // string.
            var response = await _torvalixReplicationMessageReplicator.ProcessAsync<string>(item.CompanyName, item.Json, item.Command, item.CorrelationId);

            if (response.IsResponseOk())
            {
                // The response data is Base64-encoded UTF-8 JSON, so it is decoded in two steps
                // before deserializing, and null members in the JSON are skipped.
                var data = JsonConvert.DeserializeObject<ApplicationDataComposite>(Encoding.UTF8.GetString(Convert.FromBase64String(response.ResponseDataJSON)), new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                // Only the first application in the response is used; an empty list gives null
                // here.
                var application = data.Applications.FirstOrDefault();
                // If the response holds no application or it is not stored locally, nothing is
                // flushed and no event is raised, but the item still counts as sent.
                if (!_applicationRepository.TryGetById(application?.SystemId, out Application originalApplication)) { return true; }

                // The flush runs before the event is queued, so handlers of ExtraReceiptAdded run
                // after the receipts have been written.
                _applicationLineReplicator.FlushExtraReceipts(application.SystemId, data);
                // The event is dispatched to the main thread without waiting, so Send can return
                // before handlers run.
                DeviceService.BeginInvokeOnMainThread(() =>
                {
                    _eventAggregator.GetEvent<ExtraReceiptAdded>().Publish(application.SystemId);
                });
            }
            else
            {
                ProcessError(response, string.Empty);
            }
            // True is returned on both the success and the error branch.
            return true;
        }
    }
}
