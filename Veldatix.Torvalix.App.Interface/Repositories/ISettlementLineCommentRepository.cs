/*
 * Declares the repository contract for settlement line comments, adding nothing to the base
 * IRepository operations for SettlementLineComment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface ISettlementLineCommentRepository : IRepository<SettlementLineComment>
    {
    }
}
