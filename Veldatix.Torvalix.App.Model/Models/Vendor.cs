/*
 * Vendor takes every member from GeneratedVendor and adds none of its own.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
  public class Vendor : GeneratedVendor
  {

  }
}
