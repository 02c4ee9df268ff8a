/*
 * Sends one stored application and its changed lines to the backend as a single replication
 * message, then applies the backend's reply to local state. Send loads the application, wraps it
 * and its lines that are not Unmodified in a composite, maps that with Mapster to the shared
 * replication type and passes it to the replicator. On success, processResponseData handles the
 * decoded per-record results: entries with messages are logged as processing errors, and records
 * whose timestamps match are marked as synced. An ApplicationPosted event carrying the
 * application's SystemId is then raised on the main thread. On failure, the base class's
 * ProcessError gets a label built from the application number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Replicator.DataSenders;
using Veldatix.Base.Shared.Model.Services;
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
using TORVALIXEntityTable = Veldatix.Torvalix.Shared.Model.Enums.BackendTable;


namespace Veldatix.Torvalix.App.Replicator.DataSenders
{
    public class ApplicationSender : DataSenderBase<Veldatix.Torvalix.App.Model.Models.Application>
    {
        private readonly IApplicationRepository _applicationRepository;
        private readonly IApplicationLineRepository _applicationLineRepository;
        private readonly IProcessingErrorRepository _processingErrorRepository;
        private readonly ITorvalixReplicationMessageReplicator _torvalixReplicationMessageReplicator;
        private readonly IEventAggregator _eventAggregator;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ApplicationSender(IApplicationRepository applicationRepository, IApplicationLineRepository applicationLineRepository, IProcessingErrorRepository processingErrorRepository, ITorvalixReplicationMessageReplicator torvalixReplicationMessageReplicator, IPageDialogService pageDialogService, IDeviceService deviceService, IEventAggregator eventAggregator, IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler) : base(pageDialogService, deviceService, replicationMessageErrorCodeHandler)
        {
            _applicationRepository = applicationRepository;
            _applicationLineRepository = applicationLineRepository;
            _processingErrorRepository = processingErrorRepository;
            _torvalixReplicationMessageReplicator = torvalixReplicationMessageReplicator;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Every path that completes returns true, even when the application is missing or the
        /// backend rejects the message. The result instead surfaces through ProcessError, the
        /// processing-error table and the ApplicationPosted event.
        /// </summary>
        public override async Task<bool> Send(IQueueItem item)
        {
            if (!_applicationRepository.TryGetById(item.RelatedEntityId, out var applicationAgg))
                return true;

            var appComposite = new Veldatix.Torvalix.App.Model.Models.ApplicationComposite
            {
                Application = applicationAgg,
                ApplicationLines = getApplicationLineComposites(applicationAgg)
            };

            var properties = appComposite.Adapt<Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects.ApplicationComposite>();

            var response = await _torvalixReplicationMessageReplicator.ProcessAsync(item.CompanyName, properties, item.Command, item.CorrelationId);

            if (response.IsResponseOk())
            {
                // The reply is Base64 text wrapping UTF-8 JSON for a list of ResponseData, with
                // one entry per record the backend handled. Null JSON values are ignored, so those
                // properties stay as constructed.
                var responseDataList = JsonConvert.DeserializeObject<IList<ResponseData>>(
                    Encoding.UTF8.GetString(Convert.FromBase64String(response.ResponseDataJSON)),
                    new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                processResponseData(applicationAgg.ProjectId, responseDataList);
                
                // The publish is queued with BeginInvokeOnMainThread so subscribers run on the UI
                // thread. Because it is only queued, Send may return before they run.
                DeviceService.BeginInvokeOnMainThread(() =>
                {
                    _eventAggregator.GetEvent<ApplicationPosted>().Publish(applicationAgg.SystemId);
                });
            }
            else
            {
                ProcessError(response, $"{_res.Application} {applicationAgg.No}");
            }
            return true;
        }

        /// <summary>
        /// Collects every line whose ApplicationId equals this application's SystemId, with ToList
        /// materializing the query before the loop. Lines rejected by getApplicationLineComposite
        /// are dropped, so an application with no changed lines is sent with an empty line list.
        /// </summary>
        private IList<ApplicationLineComposite> getApplicationLineComposites(Veldatix.Torvalix.App.Model.Models.Application application)
        {
            var applicationLineComposites = new List<ApplicationLineComposite>();

            foreach (var applicationLine in _applicationLineRepository.FindSet(x => x.ApplicationId == application.SystemId).ToList())
            {
                var applicationLineComposite = getApplicationLineComposite(applicationLine);
                if (applicationLineComposite != null)
                    applicationLineComposites.Add(applicationLineComposite);
            }

            return applicationLineComposites;
        }


        private ApplicationLineComposite getApplicationLineComposite(ApplicationLine applicationLine)
        {
            // Unmodified lines are left out so that only new or changed lines are sent; null tells
            // the caller to skip the line.
            if (applicationLine.ModificationStatus == Veldatix.Base.Shared.Model.Enums.ModificationStatus.Unmodified)
                return null;

            return new ApplicationLineComposite
            {
                ApplicationLine = applicationLine
            };
        }

        /// <summary>
        /// Routes each ResponseData by its Table value. Application and application-line entries
        /// are looked up by CorrelationId, while other tables, or ids with no local record, are
        /// ignored. A non-empty Message logs a processing error and leaves the record untouched.
        /// Otherwise the record is only marked as synced when its local LastModified still equals
        /// the one the backend echoed.
        /// </summary>
        private void processResponseData(Guid? projectId, IList<ResponseData> responseDataList)
        {
            // Stored processing errors are cleared for every project first, so the check after the
            // loop sees only errors logged from this reply.
            _processingErrorRepository.DeleteAll();

            foreach (var responseData in responseDataList)
            {
                switch ((int)responseData.Table)
                {
                    case (int)TORVALIXEntityTable.Application:

                        if(_applicationRepository.TryGetById(responseData.CorrelationId, out var applicationAgg))
                        {
                            // Both timestamps are converted to UTC and passed through
                            // TruncateSeconds before comparing, so the DateTime kind and whatever
                            // precision TruncateSeconds drops cannot break the match. When they
                            // differ nothing is written, and the record stays marked as modified.
                            if (!string.IsNullOrEmpty(responseData.Message))
                                logProcessingError(projectId, responseData);
                            else if (applicationAgg.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                            {
                                applicationAgg.Status = Veldatix.Torvalix.Shared.Model.Enums.ApplicationStatusType.Posted;
                                applicationAgg.ModificationStatus = Veldatix.Base.Shared.Model.Enums.ModificationStatus.Unmodified;
                                _applicationRepository.Modify(applicationAgg, false);
                            }
                        }
                        break;

                    case (int)TORVALIXEntityTable.ApplicationLine:

                        if(_applicationLineRepository.TryGetById(responseData.CorrelationId, out var applicationLine))
                        {
                            if (!string.IsNullOrEmpty(responseData.Message))
                                logProcessingError(projectId, responseData);
                            else if (applicationLine.LastModified.ToUniversalTime().TruncateSeconds() == responseData.LastModified.ToUniversalTime().TruncateSeconds())
                            {
                                // Lines have no posted status, so a match only clears the
                                // modification flag.
                                applicationLine.ModificationStatus = Veldatix.Base.Shared.Model.Enums.ModificationStatus.Unmodified;
                                _applicationLineRepository.Modify(applicationLine, false);
                            }
                        }
                        break;

                    default:
                        break;
                }
            }

            // Any error row present here triggers one localized warning on the main thread,
            // however many entries failed.
            if (_processingErrorRepository.FindAll().FirstOrDefault() != null)
            {
                DeviceService.BeginInvokeOnMainThread(() =>
                {
                    PageDialogService.DisplayAlertAsync(_res.Warning, _res.msgProcessingError, _res.OK);
                }
                );
            }
        }
        /// <summary>
        /// Stores one backend message together with the project, the record's CorrelationId and its
        /// Table, so each failure stays tied to its record.
        /// </summary>
        private void logProcessingError(Guid? projectId, ResponseData responseData)
        {
            var processingError = new ProcessingError()
            {
                ProjectId = projectId,
                CorrelationId = responseData.CorrelationId,
                Table = responseData.Table,
                Message = responseData.Message
            };
            _processingErrorRepository.Insert(processingError);
        }
    }
}
