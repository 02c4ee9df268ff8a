/*
 * Groups one settlement line with its comments, which match it through BaseLineId.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class SettlementLineComposite
    {
        public SettlementLine                           SettlementLine;
        public IList<SettlementLineComment>			   Comments;
    }
}
