/*
 * Abstract base repository for Checklist records that adds a lookup by the Code field through
 * RepositoryBase's predicate-based Get.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedChecklistRepository : RepositoryBase<Checklist>
	{
		protected GeneratedChecklistRepository(ISqliteStorage storage) : base(storage)
		{

		}

		public Checklist Get(String code)
		{
			return Get((e => e.Code == code));
		}

		/// <summary>
		/// Any exception thrown by the lookup is caught; result is then a new empty Checklist and
		/// false is returned instead of throwing.
		/// </summary>
		public bool TryGet(String code, out Checklist result)
		{
			try
			{
				result = (Get((e => e.Code == code)));
				return true;
			}
			catch(Exception)
			{
				result = new Checklist();
				return false;
			}
		}
	}
}
