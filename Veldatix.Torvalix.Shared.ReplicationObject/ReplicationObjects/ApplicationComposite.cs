/*
 * Groups an application with its signature and line composites; none of the three is initialised,
 * so each starts null.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class ApplicationComposite
{
    public Application Application { get; set; }

    public TORVALIXSignature Signature { get; set; }

    public IList<ApplicationLineComposite> ApplicationLines { get; set; }
}
