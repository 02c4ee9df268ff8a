/*
 * Sends a queued purchase order to a remote replication service as a request to create an
 * application, then applies the service's answer locally. Send looks up the order by the queue
 * item's related id and builds an ApplicationComposite holding only the project id and order
 * number. It posts that with the item's company, command and correlation id. On an ok response it
 * decodes the payload, hands it to the application replicator and announces the new application's
 * system id; otherwise it reports the error through the base class.
 */
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Replicator.DataSenders;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Mapster;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Services;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.Replicator.DataSenders
{
    public class PurchaseOrderSender : DataSenderBase<PurchaseOrder>
    {
        #region Fields

        private readonly IPurchaseOrderRepository _purchaseOrderRepository;
        private readonly ITorvalixReplicationMessageReplicator _torvalixReplicationMessageReplicator;
        private readonly IApplicationReplicator _applicationReplicator;
        private readonly IEventAggregator _eventAggregator;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        #endregion Fields

        #region Constructors

        public PurchaseOrderSender(
            IPurchaseOrderRepository purchaseOrderRepository,
            ITorvalixReplicationMessageReplicator torvalixReplicationMessageReplicator,
            IApplicationReplicator applicationReplicator,
            IPageDialogService pageDialogService,
            IDeviceService deviceService,
            IEventAggregator eventAggregator,
            IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler
            ) : base(pageDialogService, deviceService, replicationMessageErrorCodeHandler)
        {
            _purchaseOrderRepository = purchaseOrderRepository;
            _torvalixReplicationMessageReplicator = torvalixReplicationMessageReplicator;
            _applicationReplicator = applicationReplicator;
            _eventAggregator = eventAggregator;
        }

        #endregion Constructors

        /// <summary>
        /// Returns true on every path, whether or not the order is found or the response is ok, so
        /// errors surface only through ProcessError.
        /// </summary>
        public override async Task<bool> Send(IQueueItem item)
        {
            Application application;

            // If no order has the item's RelatedEntityId, nothing is sent.
            if (_purchaseOrderRepository.TryGetById(item.RelatedEntityId, out PurchaseOrder purchaseOrder))
            {
                var applicationToPost = new ApplicationComposite
                {
                    Application = new Application
                    {                        
                        ProjectId = purchaseOrder.ProjectId,
                        PurchaseOrderNo = purchaseOrder.No
                    }
                };

                // Adapt maps the local composite onto the shared replication type that
                // ProcessAsync takes.
                var responseMessage = await _torvalixReplicationMessageReplicator.ProcessAsync(item.CompanyName, applicationToPost.Adapt<Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects.ApplicationComposite>(), item.Command, item.CorrelationId);

                if (responseMessage.IsResponseOk())
                {
                    // ResponseDataJSON is Base64 text: it is decoded to bytes, read as UTF-8, then
                    // deserialized, with JSON nulls skipped rather than assigned.
                    var responseData = JsonConvert.DeserializeObject<ApplicationDataComposite>(Encoding.UTF8.GetString(Convert.FromBase64String(responseMessage.ResponseDataJSON)), new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                    _applicationReplicator.FlushSingleApplication(responseData);

                    // FirstOrDefault gives null for an empty list, so the event then carries a
                    // null id through the ?. below.
                    application = responseData.Applications.FirstOrDefault();

                    // The event is published on the main thread, so its subscribers run there.
                    DeviceService.BeginInvokeOnMainThread(() =>
                    {
                        _eventAggregator.GetEvent<ApplicationCreated>().Publish(application?.SystemId);
                    });
                }
                else
                {

                    // Builds the error key from the localized purchase-order label followed by the
                    // order number.
                    string entityKeyValue = $"{ _res.PurchaseOrder} {purchaseOrder.No}";

                    ProcessError(responseMessage, entityKeyValue);

                }
            }

            return true;
        }
    }
}
