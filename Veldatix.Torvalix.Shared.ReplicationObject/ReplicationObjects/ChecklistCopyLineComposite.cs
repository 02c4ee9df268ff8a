/*
 * Groups a checklist line with its dependencies, issue links and comments; through
 * IssueLinkComposite the types nest back into checklist copies, so nesting depth is set only by
 * the data put in.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ChecklistCopyLineComposite
{
    public ChecklistCopyLine ChecklistCopyLine { get; set; }

    public IList<ChecklistCopyLineDependency> ChecklistCopyLineDependencies { get; set; }

    public IList<IssueLinkComposite> IssueLinks { get; set; }

    public IList<ChecklistCopyLineComment> Comments { get; set; }
}
