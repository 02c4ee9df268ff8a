/*
 * Abstract base repository for ChecklistCopy records that adds a lookup by the No field through
 * RepositoryBase's predicate-based Get.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedChecklistCopyRepository : RepositoryBase<ChecklistCopy>
	{
		protected GeneratedChecklistCopyRepository(ISqliteStorage storage) : base(storage)
		{

		}

		public ChecklistCopy Get(String no)
		{
			return Get((e => e.No == no));
		}

		/// <summary>
		/// Any exception thrown by the lookup is caught; result is then a new empty ChecklistCopy
		/// and false is returned instead of throwing.
		/// </summary>
		public bool TryGet(String no, out ChecklistCopy result)
		{
			try
			{
				result = (Get((e => e.No == no)));
				return true;
			}
			catch(Exception)
			{
				result = new ChecklistCopy();
				return false;
			}
		}
	}
}
