/*
 * Reads and writes the AppConfig row whose Id is the empty string, and uses its stored version
 * numbers to record whether the data upgrade has run. Get creates that row on demand. Both upgrade
 * methods go through Get, so calling either on an empty database first inserts the default row.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Interfaces;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Repository.Repositories
{
    public class AppConfigRepository : GeneratedBaseAppConfigRepository, IAppModelVersionUpdater
    {
        public AppConfigRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public AppConfig Get()
        {
            try
            {
                // Calls the inherited Get(string id) with an empty id, and any exception from that
                // lookup is treated as a missing row.
                var t = Get("");
                return t;
            }
            catch (Exception)
            {
                // With DatabaseVersionBase at 0, IsDataUpgradeCompleted returns false for any
                // model whose BaseDataModelVersion is above zero, so a newly created record reads
                // as not yet upgraded.
                var result = new AppConfig()
                {
                    Id = string.Empty,
                    DatabaseVersionBase = 0,
                    ProxyUrl = string.Empty,
                    ResourceNo = ""
                };
                Insert(result, InsertOptions.UpdateIdx);
                return result;
            }
        }

        public bool IsDataUpgradeCompleted(IAppModel appModel)
        {
            var appConfig = Get();
            // Both stored versions must reach the model's. For example, stored base 3 and app 2
            // against model versions 3 and 3 gives false, because 2 < 3.
            return appConfig.DatabaseVersionBase >= appModel.BaseDataModelVersion() && 
                   appConfig.DatabaseVersionApp >= appModel.AppDataModelVersion();
        }

        public void SetDataUpgradeCompleted(IAppModel appModel)
        {
            var appConfig = Get();
            appConfig.DatabaseVersionBase = appModel.BaseDataModelVersion();
            appConfig.DatabaseVersionApp = appModel.AppDataModelVersion();
            Modify(appConfig, false);
        }
    }
}
