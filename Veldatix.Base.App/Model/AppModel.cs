/*
 * Combines a fixed set of base entity types and a base version, both read from GeneratedAppModel,
 * with an app-specific type list and version that each concrete subclass supplies.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Model.Interfaces;

namespace Veldatix.Base.App.Model
{
    public abstract class AppModel : IAppModel
    {
        public List<Type> DataModelTypes()
        {
            // The base types come first and the app types are appended. AddRange changes only this
            // call's copy, because TypeList builds a new list each time.
            var allTypes = BaseDataModelTypes();
            allTypes.AddRange(AppDataModelTypes());
            return allTypes;
        }

        public List<Type> BaseDataModelTypes()
        {
            // Delegating to GeneratedAppModel.
            return GeneratedAppModel.TypeList();
        }

        public int BaseDataModelVersion()
        {
            // Delegating to GeneratedAppModel.
            return GeneratedAppModel.DataModelVersion;
        }

        public abstract List<Type> AppDataModelTypes();
        public abstract int AppDataModelVersion();
    }
}
