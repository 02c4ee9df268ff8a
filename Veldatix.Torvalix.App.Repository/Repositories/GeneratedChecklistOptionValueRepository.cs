/*
 * Abstract base repository for ChecklistOptionValue records that adds a lookup keyed by the pair
 * of option set code and value code.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
	public abstract class GeneratedChecklistOptionValueRepository : RepositoryBase<ChecklistOptionValue>
	{
		protected GeneratedChecklistOptionValueRepository(ISqliteStorage storage) : base(storage)
		{

		}

		public ChecklistOptionValue Get(String optionSetCode, String code)
		{
			// Both fields must match, so a Code that exists only under another OptionSetCode is
			// not matched.
			return Get((e => e.OptionSetCode == optionSetCode && e.Code == code));
		}

		/// <summary>
		/// Any exception from the lookup is caught; result becomes a new empty ChecklistOptionValue
		/// and false is returned.
		/// </summary>
		public bool TryGet(String optionSetCode, String code, out ChecklistOptionValue result)
		{
			try
			{
				result = (Get((e => e.OptionSetCode == optionSetCode && e.Code == code)));
				return true;
			}
			catch(Exception)
			{
				result = new ChecklistOptionValue();
				return false;
			}
		}
	}
}
