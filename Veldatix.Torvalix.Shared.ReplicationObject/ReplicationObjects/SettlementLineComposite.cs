/*
 * Groups a settlement line with its comments; the list starts null.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class SettlementLineComposite
{
    public SettlementLine SettlementLine { get; set; }
    public IList<SettlementLineComment> Comments { get; set; }
}
