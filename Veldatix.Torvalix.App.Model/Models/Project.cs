using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class Project : GeneratedProject, Veldatix.Base.App.Model.Interfaces.ISystemId
  {
      /// <summary>The house models the plots are filtered on, kept as a comma separated list of ids.</summary>
      public List<Guid?> GetPlotFilterHouseModels() => UserSettings.ParseGuids(PlotFilterHouseModels);

      /// <summary>
      /// Takes non-null ids, but the getter returns nullable ones, so a round trip gives
      /// List&lt;Guid?&gt;.
      /// </summary>
      public void SetPlotFilterHouseModels(List<Guid> houseModelIds) => PlotFilterHouseModels = UserSettings.Join(houseModelIds);

      /// <summary>The blocks the plots are filtered on, as the ids of plots of those blocks.</summary>
      public List<Guid?> GetPlotFilterBlockNos() => UserSettings.ParseGuids(PlotFilterBlockNos);

      public void SetPlotFilterBlockNos(List<Guid> plotIds) => PlotFilterBlockNos = UserSettings.Join(plotIds);

      /// <summary>
      /// Setting both to null clears the house model and block filters together.
      /// </summary>
      public void DefaultPlotFilter()
      {
          PlotFilterHouseModels = null;
          PlotFilterBlockNos = null;
      }
  }
}
