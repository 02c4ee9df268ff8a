/*
 * Abstract base repository for ExtensionLine records that only forwards the storage to
 * RepositoryBase.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedExtensionLineRepository : RepositoryBase<ExtensionLine>
	{
		protected GeneratedExtensionLineRepository(ISqliteStorage storage) : base(storage)
		{

		}
	}
}
