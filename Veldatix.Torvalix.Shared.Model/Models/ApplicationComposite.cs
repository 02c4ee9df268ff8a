/*
 * Bundles one Application with its signature record and a list of line composites, without any
 * behaviour.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ApplicationComposite
    {
        public Application					Application;
		public TORVALIXSignature					Signature;
		public IList<ApplicationLineComposite>	ApplicationLines;
    }
}
