/*
 * Declares a queue contract that accepts one ModelBase entity or many with a command string,
 * optionally scoped by company name and correlation id. Every AddToQueue overload defaults
 * transactionId to an empty string. The same contract checks whether an entity is queued, and
 * flushes either directly, by force, or through a loop that is started and stopped.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface IMessageQueue
    {
        void AddToQueue(ModelBase entity, String command, String transactionId = "");
        void AddToQueue(String companyName, ModelBase entity, String command, String transactionId = "");
        void AddToQueue(String companyName, ModelBase entity, String command, Guid correlationId, String transactionId = "");
        void AddToQueue(IEnumerable<ModelBase> entities, String command, String transactionId = "");
        void AddToQueue(String companyName, IEnumerable<ModelBase> entities, String command, String transactionId = "");
        bool QueueContains(ModelBase entity);

        Task FlushQueue();

        void StartFlushLoop(bool initialStart = false);

        void StopFlushLoop();

        void ForceFlush();
    }
}
