/*
 * Abstract base repository for SettlementQuantity records that only forwards the storage to
 * RepositoryBase.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedSettlementQuantityRepository : RepositoryBase<SettlementQuantity>
	{
		protected GeneratedSettlementQuantityRepository(ISqliteStorage storage) : base(storage)
		{

		}
	}
}
