/*
 * Plain data holder with no base class, no change notification and no dirty tracking, unlike the
 * model types.
 */
using System;

namespace Veldatix.Torvalix.App.Model.Models
{
  public class Breadcrumb
  {
    public Guid   Id     { get; set; }
    public string Name   { get; set; }
    public string Title  { get; set; }
    public DateTime PushedAt { get; set; }
  }

}
