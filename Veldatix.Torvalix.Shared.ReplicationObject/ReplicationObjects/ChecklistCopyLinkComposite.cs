/*
 * Links a parent to a checklist copy by number, optionally carrying the full copy composite, which
 * stays null unless assigned.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ChecklistCopyLinkComposite
{
    public Guid? SystemId { get; set; }
    public String ChecklistCopyNo { get; set; }
    public ChecklistCopyComposite ChecklistCopyComposite { get; set; }
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }

}
