/*
 * Groups a checklist copy with its signature and line composites; unassigned members stay null.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ChecklistCopyComposite
{
    public ChecklistCopy ChecklistCopy { get; set; }

    public TORVALIXSignature Signature { get; set; }

    public IList<ChecklistCopyLineComposite> ChecklistCopyLines { get; set; }
}
