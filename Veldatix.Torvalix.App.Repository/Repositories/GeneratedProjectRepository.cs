/*
 * Abstract base repository for Project records that adds a lookup by the No field through
 * RepositoryBase's predicate-based Get.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedProjectRepository : RepositoryBase<Project>
	{
		protected GeneratedProjectRepository(ISqliteStorage storage) : base(storage)
		{

		}

		public Project Get(String no)
		{
			return Get((e => e.No == no));
		}

		/// <summary>
		/// Any exception thrown by the lookup is caught; result is then a new empty Project and
		/// false is returned.
		/// </summary>
		public bool TryGet(String no, out Project result)
		{
			try
			{
				result = (Get((e => e.No == no)));
				return true;
			}
			catch(Exception)
			{
				result = new Project();
				return false;
			}
		}
	}
}
