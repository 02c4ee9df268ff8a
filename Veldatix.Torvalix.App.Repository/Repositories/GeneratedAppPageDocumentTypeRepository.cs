/*
 * Abstract base repository for AppPageDocumentType records that adds a lookup by AppPageType on
 * top of RepositoryBase, in a throwing form and a TryGet form.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedAppPageDocumentTypeRepository : RepositoryBase<AppPageDocumentType>
	{
		protected GeneratedAppPageDocumentTypeRepository(ISqliteStorage storage) : base(storage)
		{

		}

		public AppPageDocumentType Get(AppPageType appPage)
		{
			// Both the stored AppPage and the argument are cast to int, so records match on their
			// underlying numeric value only.
			return Get((e => (int)e.AppPage == (int)appPage));
		}

		/// <summary>
		/// Any exception from the lookup is caught; result then becomes a new empty
		/// AppPageDocumentType, not null, and false is returned.
		/// </summary>
		public bool TryGet(AppPageType appPage, out AppPageDocumentType result)
		{
			try
			{
				result = (Get((e => (int)e.AppPage == (int)appPage)));
				return true;
			}
			catch(Exception)
			{
				result = new AppPageDocumentType();
				return false;
			}
		}
	}
}
