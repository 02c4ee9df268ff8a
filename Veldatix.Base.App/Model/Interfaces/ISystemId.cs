/*
 * Gives an entity an optional Guid SystemId; MessageQueueChecker matches queue items by it when it
 * is set.
 */
using System;

namespace Veldatix.Base.App.Model.Interfaces
{
    public interface ISystemId
    {
        Guid? SystemId { get; set; }
    }
}
