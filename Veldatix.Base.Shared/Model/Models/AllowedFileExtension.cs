/*
 * Holds one file extension code as a settable string value.
 */
namespace Veldatix.Base.Shared.Model.Models
{
    public class AllowedFileExtension
    {
        public string Code { get; set; }
    }
}
