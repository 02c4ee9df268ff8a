/*
 * Base upgrade step targeting version 47 that migrates the Document table and then resets the
 * major, minor, content major and content minor version of every stored document to zero.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using SQLite;

namespace Veldatix.Base.App.Service.DataUpgrade.UpgradeSteps
{
    public class InitDocumentVersion: DataUpgradeStep
    {
        private readonly ISqliteStorage _sqliteStorage;

        public InitDocumentVersion(ISqliteStorage sqliteStorage, IDataUpgradeLogItemRepository dataUpgradeLogItemRepository) 
            : base(dataUpgradeLogItemRepository)
        {
            _sqliteStorage = sqliteStorage;
        }
        
        public override int ToVersion => 47;
        
        //initialize document version
        protected override void Execute()
        {
            // The table is migrated first so the version columns exist before documents are read
            // and updated.
            _sqliteStorage.MigrateTable(new TableMapping(typeof(Document)));
            var documents = _sqliteStorage.FindAll<Document>();

            foreach (var doc in documents)
            {
                doc.MajorVersion = 0;
                doc.MinorVersion = 0;
                doc.ContentMajorVersion = 0;
                doc.ContentMinorVersion = 0;
                
                // Each document is written back separately; an empty table leaves nothing to
                // update.
                _sqliteStorage.Update(doc);
            }
        }
    }
}
