/*
 * Abstract base repository for UnitOfMeasure records that adds a lookup by the Code field through
 * RepositoryBase's predicate-based Get.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedUnitOfMeasureRepository : RepositoryBase<UnitOfMeasure>
	{
		protected GeneratedUnitOfMeasureRepository(ISqliteStorage storage) : base(storage)
		{

		}

		public UnitOfMeasure Get(String code)
		{
			return Get((e => e.Code == code));
		}

		/// <summary>
		/// Any exception thrown by the lookup is caught; result is then a new empty UnitOfMeasure
		/// and false is returned instead of throwing.
		/// </summary>
		public bool TryGet(String code, out UnitOfMeasure result)
		{
			try
			{
				result = (Get((e => e.Code == code)));
				return true;
			}
			catch(Exception)
			{
				result = new UnitOfMeasure();
				return false;
			}
		}
	}
}
