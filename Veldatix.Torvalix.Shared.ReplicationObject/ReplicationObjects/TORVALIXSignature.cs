/*
 * Carries a signature as a string, tied to its owner by ParentId, with modification status and
 * time.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class TORVALIXSignature
{
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
    public Guid? ParentId { get; set; }
    public String Signature { get; set; }
}
