/*
 * Shared base for pullers of one model type. Subclasses implement PullAsync to fill EntityList,
 * and the default SaveToRepository replaces the whole repository table with that list. Subclasses
 * may override the save when a full replace is not wanted.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Services.Logging;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Replicator.ItemReplicators
{
    /// <summary>
    ///     Base class for pullers that implements some logic automatically, but can still be overriden if needed
    /// </summary>
    public abstract class CommonDataPullerBase<T> : ICommonDataPuller where T : ModelBase, new()
    {
        protected ILoggerService LoggerService;
        protected IRepository<T> Repository;

        public abstract string ItemsName { get; }

        public abstract bool ShouldBeReplicated { get; set; }

        public abstract bool IsOptional { get; }

        public abstract Task PullAsync();

        /// <summary>
        ///     The entities retrieved by the puller
        /// </summary>
        protected IEnumerable<T> EntityList { get; set; }

        protected CommonDataPullerBase(IRepository<T> repository, ILoggerService loggerService)
        {
            LoggerService = loggerService;
            Repository = repository;
        }

        public virtual void SaveToRepository()
        {
            // Deletion happens before the empty check, so a pull that returned nothing leaves the
            // table empty rather than keeping old rows.
            Repository.DeleteAll();
            if (EntityList.IsNullOrEmpty())
            {
                return;
            }

            var list = EntityList.ToListOrSelf();
            Repository.InsertSet(list, InsertOptions.None);
            int? listCount = list?.Count ?? -1;
            // The quantity event is labelled with ItemsName and is logged only after a non-empty
            // insert.
            LoggerService.Log(TelemetryEvent.Quantity(ItemsName, (int)listCount));
            // Clearing the list means a repeated save without a new pull just empties the table.
            EntityList = null;
        }
    }
}
