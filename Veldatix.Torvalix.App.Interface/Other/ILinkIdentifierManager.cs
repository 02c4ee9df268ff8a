/*
 * Declares a mapping from a LinkedToType and a nullable id to a LinkIdentifier from the shared
 * replication-object extensions.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects.Extensions;

namespace Veldatix.Torvalix.App.Interface.Other
{
    public interface ILinkIdentifierManager
    {
        LinkIdentifier GetLinkIdentifier(LinkedToType linkedToType, Guid? linkedToId);
    }
}
