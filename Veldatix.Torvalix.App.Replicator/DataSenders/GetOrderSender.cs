/*
 * Posts a locally stored get order and its changed lines to the server, then applies the
 * per-record results. Send loads the order named by the queue item and builds an app-side
 * composite from it and its sendable lines. Mapster maps that composite to the shared replication
 * type, which is then sent. A successful response is a Base64 UTF-8 JSON list of ResponseData,
 * which processResponseData uses to write back server numbers, clear modification flags or record
 * processing errors. An alert follows if any error was recorded, and GetOrderPosted is published
 * on the main thread.
 */
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Replicator.DataSenders;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using Veldatix.Torvalix.App.Interface.Messages;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.Shared.Model.Enums;
using Mapster;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GetOrderComposite = Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects.GetOrderComposite;

namespace Veldatix.Torvalix.App.Replicator.DataSenders
{
    public class GetOrderSender : DataSenderBase<GetOrder>
    {
        private readonly IGetOrderRepository _getOrderRepository;
        private readonly IGetOrderLineRepository _getOrderLineRepository;
        private readonly IProcessingErrorRepository _processingErrorRepository;
        private readonly ITorvalixReplicationMessageReplicator _torvalixReplicationMessageReplicator;
        private readonly IEventAggregator _eventAggregator;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public GetOrderSender(
            IGetOrderRepository getOrderRepository,
            IGetOrderLineRepository getOrderLineRepository,
            IProcessingErrorRepository processingErrorRepository,
            ITorvalixReplicationMessageReplicator torvalixReplicationMessageReplicator,
            IPageDialogService pageDialogService,
            IDeviceService deviceService,
            IEventAggregator eventAggregator,
            IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler) : base(pageDialogService, deviceService, replicationMessageErrorCodeHandler)
        {
            _getOrderRepository = getOrderRepository;
            _getOrderLineRepository = getOrderLineRepository;
            _processingErrorRepository = processingErrorRepository;
            _torvalixReplicationMessageReplicator = torvalixReplicationMessageReplicator;
            _eventAggregator = eventAggregator;
        }

        public override async Task<bool> Send(IQueueItem item)
        {
            // If the order no longer exists locally, nothing is sent and the queue item is treated
            // as done.
            if (!_getOrderRepository.TryGetById(item.RelatedEntityId, out GetOrder getOrder)) { return true; }

            var transit = new Torvalix.App.Model.Models.GetOrderComposite
            {
                GetOrder = getOrder,
                GetOrderLines = getGetOrderLineComposites(getOrder)
            };
            // Adapt maps the app model to the shared replication composite; the GetOrderComposite
            // alias in the next line refers to this shared type.
            var composite = transit.Adapt<Torvalix.Shared.ReplicationObject.ReplicationObjects.GetOrderComposite>();
            var response = await _torvalixReplicationMessageReplicator.ProcessAsync<GetOrderComposite>(item.CompanyName, composite, item.Command, item.CorrelationId);

            if (response.IsResponseOk())
            {
                // The payload is Base64-encoded UTF-8 JSON holding one ResponseData per table row
                // the server handled.
                var data = JsonConvert.DeserializeObject<IList<ResponseData>>(Encoding.UTF8.GetString(Convert.FromBase64String(response.ResponseDataJSON)), new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                // The order's project id is passed so any processing error logged from the
                // response is tied to that project.
                processResponseData(getOrder.ProjectId, data);
                DeviceService.BeginInvokeOnMainThread(() =>
                {
                    _eventAggregator.GetEvent<GetOrderPosted>().Publish(getOrder.SystemId);
                });
            }
            else
            {
                // The alert title joins the localized get order label and the order number.
                var messageTitle = $"{_res.GetOrder} {getOrder.No}";
                ProcessError(response, messageTitle);
            }
            // True is returned on both the success and the error branch.
            return true;
        }

        private IList<Torvalix.App.Model.Models.GetOrderLineComposite> getGetOrderLineComposites(GetOrder getOrder)
        {
            var ret = new List<Torvalix.App.Model.Models.GetOrderLineComposite>();
            // The matching lines are loaded into a list before the loop builds composites.
            var getOrderLines = _getOrderLineRepository.FindSet(x => x.GetOrderId == getOrder.SystemId).ToList();

            foreach (var getOrderLine in getOrderLines)
            {
                var composite = getGetOrderLineComposite(getOrderLine);
                if (composite != null) { ret.Add(composite); }
            }
            return ret;
        }

        private Torvalix.App.Model.Models.GetOrderLineComposite getGetOrderLineComposite(GetOrderLine getOrderLine)
        {
            // Lines that are unchanged (ModificationStatus None) or have a quantity of zero are
            // left out, so a modified line with quantity 0 is not sent and the composite may carry
            // no lines.
            if (getOrderLine.ModificationStatus == ModificationStatus.None || getOrderLine.Quantity == 0) { return null; }

            return new Torvalix.App.Model.Models.GetOrderLineComposite()
            {
                GetOrderLine = getOrderLine
            };
        }

        private void processResponseData(Guid? projectId, IList<ResponseData> responseDataList)
        {
            // Every stored processing error is deleted first, regardless of project, so the check
            // after the loop finds only errors logged while handling this response.
            _processingErrorRepository.DeleteAll();
            foreach (var responseData in responseDataList)
            {
                // The numeric Table value is cast to LinkedToType; entries for any table other
                // than get orders or get order lines are ignored.
                switch ((LinkedToType)responseData.Table)
                {
                    case LinkedToType.GetOrder:
                        if (_getOrderRepository.TryGetById(responseData.CorrelationId, out GetOrder getOrder))
                        {
                            if (responseData.Message.IsNullOrEmpty())
                            {
                                // The server key is read as an object array: element 0 becomes the
                                // order number and element 1 the purchase order number.
                                getOrder.No = ((object[])responseData.Key)[0].ToString();
                                getOrder.PurchaseOrderNo = ((object[])responseData.Key)[1].ToString();
                                // Timestamps are compared in UTC after TruncateSeconds; only when
                                // they match is the order marked Released with no pending
                                // modification.
                                var correctDateTime = getOrder.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds();
                                if (correctDateTime)
                                {
                                    getOrder.Status = GetOrderStatusType.Released;
                                    getOrder.ModificationStatus = ModificationStatus.None;
                                }
                                // Modify runs whether or not the timestamps matched, so the
                                // numbers from the server are saved even when the status is kept.
                                _getOrderRepository.Modify(getOrder, false);
                            }
                            else
                            {
                                // A non-empty server message means the row failed and is logged
                                // instead of applied.
                                logProcessingError(projectId, responseData);
                            }
                        }
                        break;
                    case LinkedToType.GetOrderLines:
                        if (_getOrderLineRepository.TryGetById(responseData.CorrelationId, out GetOrderLine getOrderLine))
                        {
                            if (responseData.Message.IsNullOrEmpty())
                            {
                                // Unlike the order, a line is saved only when its timestamp
                                // matches; otherwise it is left untouched.
                                var correctDateTime = getOrderLine.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds();
                                if (correctDateTime)
                                {
                                    getOrderLine.IsLocal = false;
                                    getOrderLine.ModificationStatus = ModificationStatus.None;
                                    _getOrderLineRepository.Modify(getOrderLine, false);
                                }
                            }
                            else
                            {
                                logProcessingError(projectId, responseData);
                            }
                        }
                        break;
                }
            }

            // One alert is shown after all entries are processed if at least one error was logged,
            // not one per error.
            if (_processingErrorRepository.FindAll().FirstOrDefault() != null)
            {
                DeviceService.BeginInvokeOnMainThread(() =>
                {
                    // The alert task is discarded, so processing does not wait for the user to
                    // dismiss it.
                    _ = PageDialogService.DisplayAlertAsync(_res.Warning, _res.msgProcessingError, _res.OK);
                });
            }
        }

        private void logProcessingError(Guid? projectId, ResponseData responseData)
        {
            // The error keeps the server's correlation id, table and message, together with the
            // project of the order being sent.
            var processingError = new ProcessingError()
            {
                ProjectId = projectId,
                CorrelationId = responseData.CorrelationId,
                Table = responseData.Table,
                Message = responseData.Message
            };

            _processingErrorRepository.Insert(processingError, InsertOptions.None);
        }
    }
}
