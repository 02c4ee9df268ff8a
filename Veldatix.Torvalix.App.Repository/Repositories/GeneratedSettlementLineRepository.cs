/*
 * Abstract base repository for SettlementLine records that only forwards the storage to
 * RepositoryBase.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedSettlementLineRepository : RepositoryBase<SettlementLine>
	{
		protected GeneratedSettlementLineRepository(ISqliteStorage storage) : base(storage)
		{

		}
	}
}
