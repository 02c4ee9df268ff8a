/*
 * Supplies the base app model with its persisted data types, which are the generated list plus
 * DocumentUsage, and with the generated data model version.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Model;
using Veldatix.Base.Shared;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Model
{
  public class AppModel : Veldatix.Base.App.Model.AppModel
  {
    public override List<Type> AppDataModelTypes()
    {
      return GeneratedAppModel.TypeList(new List<Type>()
      {
        typeof(DocumentUsage)
      });
    }
    public override int AppDataModelVersion() { return GeneratedAppModel.DataModelVersion; }
  }
}
