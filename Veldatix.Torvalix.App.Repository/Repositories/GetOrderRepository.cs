/*
 * Repository for GetOrder records that adds cascading deletion on top of the generated base. When
 * cascade is true, an injected IChildrenDeleter is called for each order before the order itself
 * is deleted through the base class. GetNavKey returns the key values for an order, here only its
 * No.
 */
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.CascadingDeleters;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public class GetOrderRepository : GeneratedGetOrderRepository, IGetOrderRepository
	{
		/// <summary>
		/// Injected helper whose DeleteChildren is called for each order before that order is
		/// deleted, but only when cascade is true.
		/// </summary>
		private readonly IChildrenDeleter<GetOrder> _childrenDeleter;

		public GetOrderRepository(ISqliteStorage storage, IChildrenDeleter<GetOrder> childrenDeleter) : base(storage)
		{
			_childrenDeleter = childrenDeleter;
		}

		public void Delete(GetOrder entity, bool cascade = true)
		{
			// With cascade false only the order itself is deleted and its children are left in
			// storage.
			if(cascade)
				_childrenDeleter.DeleteChildren(entity);

			base.Delete(entity);
		}

		public void DeleteSet(IEnumerable<GetOrder> entities, bool cascade = true)
		{
			// The sequence is turned into a list once, so child deletion and the base DeleteSet
			// work on the same items and a lazy query is not enumerated twice.
			var toDelete = entities.ToList();
			if(cascade)
				toDelete.ForEach(_childrenDeleter.DeleteChildren);

			base.DeleteSet(toDelete);
		}

		/// <summary>
		/// The key array holds only No, so an order with No "X" yields { "X" }.
		/// </summary>
		public object[] GetNavKey(GetOrder getOrder)
		{
			return new object[] { getOrder.No };
		}
	}
}
