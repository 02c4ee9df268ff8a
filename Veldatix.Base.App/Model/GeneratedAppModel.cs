/*
 * Holds the base data model's version number and the list of entity types it contains. AppModel
 * reads both when it reports base types and the base version.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Model
{
    public static class GeneratedAppModel
    {
        public static int DataModelVersion { get { return 62; } }

        public static List<Type> TypeList()
        {
            // A new list is built on every call, so a caller such as AppModel.DataModelTypes can
            // append to it without changing what later calls return.
            return new List<Type>
            {
                typeof(AppConfig),
                typeof(AppSetup),
                typeof(Cookie),
                typeof(DocumentLink),
                typeof(Document),
                typeof(DataUpgradeLogItem),
                typeof(AppFeature),
                typeof(QueueItem),
                typeof(HighPrioQueueItem),
                typeof(AllowedFileExtension),
                typeof(DocumentSetupPeripheralApp),
                typeof(DocumentUsage),
                typeof(Signature),
                typeof(SignaturePoints),
                typeof(DataChunk),
            };
        }
    }
}
