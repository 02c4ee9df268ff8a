namespace Veldatix.Torvalix.App.Model.Models
{
  /// <summary>
  /// Its one property returns the instance itself, which is why it is hidden from JSON.
  /// </summary>
  public class CommonDataComposite : GeneratedCommonDataComposite
  {
      /// <summary>The generated lists of this composite, as the common data replicators read them.</summary>
      [Newtonsoft.Json.JsonIgnore]
      public GeneratedCommonDataComposite GeneratedCommonDataComposite => this;
  }
}
