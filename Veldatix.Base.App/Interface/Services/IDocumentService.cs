/*
 * Declares asynchronous thumbnail creation from document bytes and a file name, the thumbnail's
 * maximum height and width, and a default icon for a Document.
 */
using Veldatix.Base.App.Model.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IDocumentService
    {
        int ThumbnailMaxHeight { get; }

        int ThumbnailMaxWidth { get; }

        Task<byte[]> GetDocumentThumbnail(byte[] docBytes, string fileName);

        ImageSource GetDefaultIcon(Document document);
    }
}
