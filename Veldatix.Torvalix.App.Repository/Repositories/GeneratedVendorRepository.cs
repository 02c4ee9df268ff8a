/*
 * Abstract base repository for Vendor records that adds a lookup by the No field through
 * RepositoryBase's predicate-based Get.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedVendorRepository : RepositoryBase<Vendor>
	{
		protected GeneratedVendorRepository(ISqliteStorage storage) : base(storage)
		{

		}

		public Vendor Get(String no)
		{
			return Get((e => e.No == no));
		}

		/// <summary>
		/// Any exception thrown by the lookup is caught; result is then a new empty Vendor and
		/// false is returned.
		/// </summary>
		public bool TryGet(String no, out Vendor result)
		{
			try
			{
				result = (Get((e => e.No == no)));
				return true;
			}
			catch(Exception)
			{
				result = new Vendor();
				return false;
			}
		}
	}
}
