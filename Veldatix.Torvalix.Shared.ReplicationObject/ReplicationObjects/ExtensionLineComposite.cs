/*
 * Groups an extension line with its comments; the list starts null.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ExtensionLineComposite
{
    public ExtensionLine ExtensionLine { get; set; }

    public IList<ExtensionLineComment> Comments { get; set; }
}
