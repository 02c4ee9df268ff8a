/*
 * Deletes event log entries last modified more than one month ago, then calls a virtual hook so
 * derived classes can prune further data. Event logs are always pruned before the hook runs.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Model.Extensions;
using System;
using System.Collections.Generic;

namespace Veldatix.Base.App.Repository.CascadingDeleters
{
    /// <summary>
    /// Prunes the database of data that is no longer needed. Derived classes can extend the cleanup in <see cref="OnAfterPrune"/>.
    /// </summary>
    public class DatabaseCleanupBase : IDatabaseCleanup
    {
        private readonly ISqliteEventlogStorage _sqliteEventlogStorage;

        public DatabaseCleanupBase(ISqliteEventlogStorage sqliteEventlogStorage)
        {
            _sqliteEventlogStorage = sqliteEventlogStorage;
        }

        public void Prune()
        {
            pruneEventlogs();

            OnAfterPrune();
        }

        public virtual void OnAfterPrune()
        {
        }

        private void pruneEventlogs()
        {
            // This uses local time with AddMonths, which clamps the day, so one month before the
            // 31st of a month gives the last day of the shorter previous month.
            DateTime oneMonthAgo = DateTime.Now.AddMonths(-1);
            IEnumerable<Eventlog> entities = _sqliteEventlogStorage.FindSet(el => el.LastModified < oneMonthAgo);
            _sqliteEventlogStorage.DeleteSet(entities);
        }
    }
}
