using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public partial interface IGeneratedChecklistCopyLinkRepository : IRepository<ChecklistCopyLink>
    {
    }
}
