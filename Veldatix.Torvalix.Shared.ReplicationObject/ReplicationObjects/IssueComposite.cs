/*
 * Groups an issue with its comments and checklist links; both lists start null.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class IssueComposite
{
    public Issue Issue { get; set; }
    public IList<IssueComment> Comments { get; set; }
    public IList<ChecklistCopyLinkComposite> ChecklistCopyLinks { get; set; }
}
