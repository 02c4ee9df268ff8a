/*
 * Base class for queue senders tied to one entity type: it claims queue items whose related entity
 * name equals that type's name and leaves Send to subclasses. It offers Mapster-based conversions
 * between entities and replication objects, and decodes encoded JSON payloads. Its error handling
 * turns a replication error response into either an alert on the main thread or an
 * ErrorCodeException passed to the error code handler.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.ExceptionHandlers;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using Mapster;
using Newtonsoft.Json;
using Prism.Services;

namespace Veldatix.Base.App.Replicator.DataSenders
{
    public abstract class DataSenderBase<TEntity> : IDataSender where TEntity : ModelBase
    {
        protected readonly IPageDialogService PageDialogService;
        protected readonly IDeviceService DeviceService;
        private readonly IReplicationMessageErrorCodeHandler _replicationMessageErrorCodeHandler;
        protected EmbeddedResources BaseResources;
        public abstract Task<bool> Send(IQueueItem item);

        protected DataSenderBase(IPageDialogService pageDialogService, IDeviceService deviceService, IReplicationMessageErrorCodeHandler replicationMessageErrorCodeHandler)
        {
            PageDialogService = pageDialogService;
            DeviceService = deviceService;
            _replicationMessageErrorCodeHandler = replicationMessageErrorCodeHandler;
            // Resource strings used for alerts are read from EmbeddedResources.Instance once, at
            // construction.
            BaseResources = EmbeddedResources.Instance;
        }

        public virtual bool IsMatch(IQueueItem item)
        {
            // Type.Name is the simple class name without a namespace, so the queue item must carry
            // exactly that name, for example "Document" for a Document entity.
            return item.RelatedEntityName == typeof(TEntity).Name;
        }

        protected TReplicationObject ToReplicationObject<TReplicationObject>(TEntity entity)
        {
            return ToReplicationObject<TEntity, TReplicationObject>(entity);
        }

        protected TReplicationObject ToReplicationObject<T, TReplicationObject>(T entity) where T : ModelBase
        {
            // Mapster creates a new TReplicationObject and fills it from the entity's members by
            // matching names.
            return TypeAdapter.Adapt<TReplicationObject>(entity);
        }

        protected IEnumerable<TReplicationObject> ToReplicationObjects<T, TReplicationObject>(IEnumerable<T> collection) where T : ModelBase
        {
            // Select is lazy: nothing is mapped until the result is enumerated, and each
            // enumeration maps the entities again.
            return collection.Select(ToReplicationObject<T, TReplicationObject>);
        }

        protected T FromReplicationObject<TReplicationObject, T>(TReplicationObject replicationObject) where T : ModelBase
        {
            return TypeAdapter.Adapt<T>(replicationObject);
        }

        protected TEntity FromReplicationObject<TReplicationObject>(TReplicationObject replicationObject)
        {
            return FromReplicationObject<TReplicationObject, TEntity>(replicationObject);
        }

        public IEnumerable<T> FromReplicationObject<TReplicationObject, T>(IEnumerable<TReplicationObject> collection) where T : ModelBase
        {
            // Also lazy, so every enumeration converts the replication objects anew.
            return collection.Select(FromReplicationObject<TReplicationObject, T>);
        }

        protected TReplicationObject DeserializeBase64<TReplicationObject>(string base64)
        {
            // The payload is decoded by FromUriCompatible first, and the resulting string is then
            // parsed as JSON into the requested type.
            var jsonString = base64.FromUriCompatible();
            return JsonConvert.DeserializeObject<TReplicationObject>(jsonString);
        }

        protected void ProcessError(ReplicationMessage replicationMessage, string description)
        {
            // ResponseDataJSON is decoded into an error record, and its ErrorType picks the
            // branch. A null or unrecognised ErrorType falls to the default case.
            var replicationMessageError = DeserializeBase64<ReplicationMessageError>(replicationMessage.ResponseDataJSON);
            switch (replicationMessageError.ErrorType)
            {
                case "TEXT":
                    // The alert text fills ErrorFromNav with the caller's description, the company
                    // name and the error data, in that order.
                    var messageText = string.Format(BaseResources.ErrorFromNav, description, replicationMessageError.CompanyName, replicationMessageError.ErrorData);
                    // The dialog is scheduled on the main thread and not awaited, so ProcessError
                    // returns before the alert is shown or dismissed.
                    DeviceService.BeginInvokeOnMainThread(() =>
                    {
                        PageDialogService.DisplayAlertAsync(replicationMessage.ResponseType, messageText, BaseResources.OK);
                    });
                    break;
                case "ERRORCODE":
                    // ErrorData is passed to the exception in both the second and third argument
                    // positions.
                    _replicationMessageErrorCodeHandler.HandleErrorCode(replicationMessage, new Service.Exceptions.ErrorCodeException(replicationMessage.App, replicationMessageError.ErrorData, replicationMessageError.ErrorData, null));
                    break;
                default:
                    DeviceService.BeginInvokeOnMainThread(() =>
                    {
                        PageDialogService.DisplayAlertAsync(BaseResources.Error, BaseResources.UnknownError, BaseResources.OK);
                    });
                    break;
            }
        }
    }
}
