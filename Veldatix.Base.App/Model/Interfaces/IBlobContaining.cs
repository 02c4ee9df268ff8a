/*
 * Declares a settable nullable blob index and a read-only ParentNo string.
 */
namespace Veldatix.Base.App.Model.Interfaces
{
    public interface IBlobContaining
    {

        public int? BlobIdx { get; set; } 
        string ParentNo { get; }
    }
}
