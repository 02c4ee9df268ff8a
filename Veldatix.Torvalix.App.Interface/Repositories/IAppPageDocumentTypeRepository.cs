/*
 * Repository of AppPageDocumentType records, joining the generated repository contract with the
 * generic IRepository one, without added members.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface IAppPageDocumentTypeRepository : IGeneratedAppPageDocumentTypeRepository, IRepository<AppPageDocumentType>
    {
    }
}
