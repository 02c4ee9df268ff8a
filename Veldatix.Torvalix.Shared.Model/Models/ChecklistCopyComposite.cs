/*
 * Bundles one ChecklistCopy with its signature and its line composites as a nested tree.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ChecklistCopyComposite
	{
        public ChecklistCopy						ChecklistCopy;
		public TORVALIXSignature							Signature;
		public IList<ChecklistCopyLineComposite>	ChecklistCopyLines;
    }
}
