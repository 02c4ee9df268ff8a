/*
 * Declares base and app data model versions and type lists, plus a third type list from
 * DataModelTypes.
 */
using System;
using System.Collections.Generic;

namespace Veldatix.Base.App.Model.Interfaces
{
    public interface IAppModel
    {
        int BaseDataModelVersion();
        int AppDataModelVersion();
        List<Type> BaseDataModelTypes();
        List<Type> AppDataModelTypes();

        List<Type> DataModelTypes();



    }
}
