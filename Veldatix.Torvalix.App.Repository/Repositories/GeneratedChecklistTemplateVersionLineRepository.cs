/*
 * Abstract base repository for ChecklistTemplateVersionLine records that only forwards the storage
 * to RepositoryBase.
 */
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedChecklistTemplateVersionLineRepository : RepositoryBase<ChecklistTemplateVersionLine>
	{
		protected GeneratedChecklistTemplateVersionLineRepository(ISqliteStorage storage) : base(storage)
		{

		}
	}
}
