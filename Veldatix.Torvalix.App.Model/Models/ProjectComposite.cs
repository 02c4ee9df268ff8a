using System.Collections.Generic;

namespace Veldatix.Torvalix.App.Model.Models
{
  /// <summary>A project with what is sent along with it.</summary>
  public class ProjectComposite
  {
      /// <summary>
      /// None of these are initialized here, so any of them may be null when not filled.
      /// </summary>
      public Project Project { get; set; }
      public IList<PlotComposite> Plots { get; set; }
      public IList<ElementComposite> Elements { get; set; }
      public IList<ChecklistCopyLinkComposite> ChecklistCopyLinks { get; set; }
      public IList<IssueLinkComposite> IssueLinks { get; set; }
  }
}
