/*
 * Links a parent to an issue by number, optionally carrying the full issue composite, which stays
 * null unless assigned.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class IssueLinkComposite
{
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
    public Guid? SystemId { get; set; }
    public String IssueNo { get; set; }
    public IssueComposite IssueComposite { get; set; }
}
