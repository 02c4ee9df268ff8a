/*
 * Groups an element with its checklist and issue links; both lists start null.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ElementComposite
{
    public Element Element { get; set; }

    public IList<ChecklistCopyLinkComposite> ChecklistCopyLinks { get; set; }
    public IList<IssueLinkComposite> IssueLinks { get; set; }
}
