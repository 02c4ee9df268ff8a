/*
 * Keeps AppSetup as a single-record table. Get returns the first stored row or, when the table is
 * empty, inserts and returns a new default one. Insert clears every existing row before writing,
 * and InsertSet refuses lists of more than one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class AppSetupRepository : RepositoryBase<AppSetup>, IAppSetupRepository
    {
        public AppSetupRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public AppSetup Get()
        {
            var setups = FindAll();
            if(setups.Count() != 0)
                return setups.First();
        
            var newSetupRecord = new AppSetup();
            // Calls base.Insert directly, so the DeleteAll in the override is skipped; the table
            // is already empty at this point.
            base.Insert(newSetupRecord, InsertOptions.UpdateIdx);
            return newSetupRecord;
        }
    
        public override void Insert(AppSetup entity, InsertOptions insertOptions = InsertOptions.None)
        {
            // Deleting first leaves exactly the new row after each Insert, so Get's First()
            // returns the most recently inserted record.
            DeleteAll();
            base.Insert(entity, insertOptions);
        }

        public override void InsertSet(IEnumerable<AppSetup> entityList, InsertOptions insertOptions = InsertOptions.None)
        {
            // Throws before anything is written, so a list of two or more leaves the table
            // untouched; empty or single-item lists go on to the base.
            if (entityList.Count() > 1) throw new InvalidOperationException("Only one setup record allowed.");
            base.InsertSet(entityList, insertOptions);
        }
    }
}
