/*
 * Abstract base repository for Room records that only forwards storage to RepositoryBase.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedRoomRepository : RepositoryBase<Room>
	{
		protected GeneratedRoomRepository(ISqliteStorage storage) : base(storage)
		{

		}
	}
}
