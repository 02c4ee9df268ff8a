/*
 * Abstract base repository for AppPageDocumentPortalSubsite records that adds no lookups of its
 * own and only forwards the storage to RepositoryBase.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedAppPageDocumentPortalSubsiteRepository : RepositoryBase<AppPageDocumentPortalSubsite>
	{
		protected GeneratedAppPageDocumentPortalSubsiteRepository(ISqliteStorage storage) : base(storage)
		{

		}
	}
}
