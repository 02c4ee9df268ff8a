/*
 * Abstract base repository for Application records that adds a lookup by the No field through
 * RepositoryBase's predicate-based Get.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedApplicationRepository : RepositoryBase<Application>
	{
		protected GeneratedApplicationRepository(ISqliteStorage storage) : base(storage)
		{

		}

		public Application Get(String no)
		{
			return Get((e => e.No == no));
		}

		/// <summary>
		/// Any exception thrown by the lookup is caught; result is then a new empty Application and
		/// false is returned instead of throwing.
		/// </summary>
		public bool TryGet(String no, out Application result)
		{
			try
			{
				result = (Get((e => e.No == no)));
				return true;
			}
			catch(Exception)
			{
				result = new Application();
				return false;
			}
		}
	}
}
