/*
 * Extends the base DocumentUsage with a project id; the namespace alias tells the same-named base
 * class apart from this one.
 */
using DocumentBase = Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;
using System;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class DocumentUsage : DocumentBase.DocumentUsage
{
    public Guid? ProjectId { get; set; }
}
