/*
 * Repository for ExtensionSubGroup records that only passes its storage to
 * GeneratedExtensionSubGroupRepository and exposes the inherited members through
 * IExtensionSubGroupRepository.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public class ExtensionSubGroupRepository : GeneratedExtensionSubGroupRepository, IExtensionSubGroupRepository
	{
		public ExtensionSubGroupRepository(ISqliteStorage storage) : base(storage)
		{
		}
	}
}
