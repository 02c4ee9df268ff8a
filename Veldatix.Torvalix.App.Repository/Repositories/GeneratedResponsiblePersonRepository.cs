/*
 * Abstract base repository for ResponsiblePerson records that only forwards the storage to
 * RepositoryBase.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedResponsiblePersonRepository : RepositoryBase<ResponsiblePerson>
	{
		protected GeneratedResponsiblePersonRepository(ISqliteStorage storage) : base(storage)
		{

		}
	}
}
