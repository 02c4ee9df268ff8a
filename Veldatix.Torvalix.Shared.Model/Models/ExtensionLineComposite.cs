/*
 * Groups one extension line with its comments, which refer back to it through OptionId.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ExtensionLineComposite
    {
        public ExtensionLine                           ExtensionLine;
        public IList<ExtensionLineComment>			   Comments;
    }
}
