/*
 * Adds lookup of an AppPageDocumentType by its AppPageType. Get returns the match directly, while
 * TryGet reports a bool and gives the match through an out parameter. The interface is partial, so
 * other declarations may add members.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public partial interface IGeneratedAppPageDocumentTypeRepository : IRepository<AppPageDocumentType>
    {
        AppPageDocumentType Get(AppPageType appPage);
        bool TryGet(AppPageType appPage, out AppPageDocumentType result);
    }
}
