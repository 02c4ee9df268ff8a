/*
 * Abstract base repository for ChecklistTemplateVersion records that adds a lookup by template
 * code together with version number.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedChecklistTemplateVersionRepository : RepositoryBase<ChecklistTemplateVersion>
	{
		protected GeneratedChecklistTemplateVersionRepository(ISqliteStorage storage) : base(storage)
		{

		}

		public ChecklistTemplateVersion Get(String checklistTemplateCode, Int32 version)
		{
			// Both parts of the key must match, so template code "A" with version 2 does not
			// return version 1 of "A".
			return Get((e => e.ChecklistTemplateCode == checklistTemplateCode && e.Version == version));
		}

		/// <summary>
		/// Any exception from the lookup is caught; result becomes a new empty
		/// ChecklistTemplateVersion and false is returned instead of throwing.
		/// </summary>
		public bool TryGet(String checklistTemplateCode, Int32 version, out ChecklistTemplateVersion result)
		{
			try
			{
				result = (Get((e => e.ChecklistTemplateCode == checklistTemplateCode && e.Version == version)));
				return true;
			}
			catch(Exception)
			{
				result = new ChecklistTemplateVersion();
				return false;
			}
		}
	}
}
