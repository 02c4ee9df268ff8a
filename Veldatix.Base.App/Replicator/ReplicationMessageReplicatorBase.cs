/*
 * Wraps an object in a ReplicationMessage stamped with the sending user, the local time, and the
 * app tag and model version supplied by the subclass, then posts it through the communicator for
 * the given company and returns the server's reply message. The payload's form depends on a
 * feature toggle: with optimization on it is embedded as JSON or as the object itself, otherwise
 * it is serialized to JSON and Base64-encoded.
 */
using System;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.FeatureToggles;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;

namespace Veldatix.Base.App.Replicator
{
    public abstract class ReplicationMessageReplicatorBase : IReplicationMessageReplicator
    {
        private readonly IReplicationMessageCommunicator _replicationMessageCommunicator;
        private readonly ILogin _login;
        private readonly IBaseFeatureController _baseFeatureController;

        protected ReplicationMessageReplicatorBase(IReplicationMessageCommunicator replicationMessageCommunicator,
            ILogin login,
            IBaseFeatureController baseFeatureController)
        {
            _replicationMessageCommunicator = replicationMessageCommunicator;
            _login = login;
            _baseFeatureController = baseFeatureController;
        }
        
        protected abstract string App { get; }

        protected abstract int ReplicationModelVersion { get; }

        /// <summary>
        /// The correlation id is both stored on the message and passed separately to the
        /// communicator.
        /// </summary>
        public async Task<ReplicationMessage> ProcessAsync<T>(string companyName, T replicatorObject, string requestType, Guid correlationId)
        {
            var replicationMessage = new ReplicationMessage
            {
                RequestType = requestType,
                App = App,
                SentBy = _login.UserName,
                SentAt = DateTime.Now,
                ReplicationModelVersion = ReplicationModelVersion,
                CorrelationId = correlationId,
                RequestDataJSON = getRequestDataJson(replicatorObject)
            };

            var responseMessage = await _replicationMessageCommunicator.PostRequestAsync(companyName, replicationMessage, correlationId);
            return responseMessage;
        }

        /// <summary>
        /// Sends the command's Name as the request type.
        /// </summary>
        public Task<ReplicationMessage> ProcessAsync<T>(string companyName, T replicatorObject, QueueCommand requestType, Guid correlationId)
        {
            return ProcessAsync(companyName, replicatorObject, requestType.Name, correlationId);
        }

        /// <summary>
        /// Virtual so a subclass can decide the payload format without consulting the feature
        /// controller.
        /// </summary>
        protected virtual bool IsReplicationMessageOptimizationAvailable()
        {
            return _baseFeatureController.IsReplicationMessageOptimizationAvailable();
        }

        private object getRequestDataJson<T>(T replicatorObject)
        {
            if (IsReplicationMessageOptimizationAvailable())
            {
                // A string is treated as already-serialized JSON and parsed into a token so it
                // embeds as structure rather than as a quoted string; text that fails to parse,
                // such as "abc", is sent as the plain string.
                if (replicatorObject is string serializedObject)
                {
                    try
                    {
                        var json = JToken.Parse(serializedObject);
                        return json;
                    }
                    catch
                    {
                        return serializedObject;
                    }
                }

                return replicatorObject;
            }

            // Without optimization, an object that serializes to {"a":1} is sent as the Base64 of
            // its UTF-8 bytes, eyJhIjoxfQ==.
            var json2 = JsonConvert.SerializeObject(replicatorObject);
            var bytes = Encoding.UTF8.GetBytes(json2);
            return Convert.ToBase64String(bytes);
        }
    }
}
