/*
 * Abstract base repository for HouseModel records that only forwards the storage to
 * RepositoryBase.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedHouseModelRepository : RepositoryBase<HouseModel>
	{
		protected GeneratedHouseModelRepository(ISqliteStorage storage) : base(storage)
		{

		}
	}
}
