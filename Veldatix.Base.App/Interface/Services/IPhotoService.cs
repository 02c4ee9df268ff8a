using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IPhotoService
    {
        /// <summary>
        /// Returns true if the device has any means to create/capture a photo
        /// </summary>
        bool CanTakePhoto { get; }

        /// <summary>
        /// Attaches any file. Does not convert any thumbnail to Jpeg
        /// </summary>
        /// <param name="parentType"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        Task<Document> AttachFile(DocumentParentType parentType, object parentId);

        /// <summary>
        /// Attaches any file. Converts any thumbnail to Jpeg
        /// </summary>
        /// <param name="parentType"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        Task<Document> AttachImageFile(DocumentParentType parentType, object parentId);

        /// <summary>
        /// TakePhoto takes a parent type and an untyped parent id, like the attach methods, and
        /// returns a Document.
        /// </summary>
        Task<Document> TakePhoto(DocumentParentType parentType, object parentId);
        ImageSource GetDefaultThumbnail(Document document);
        /// <summary>
        /// Takes the blob bytes alongside the document.
        /// </summary>
        ImageSource GetExamplePicture(Document document, byte[] blobFile);
    }
}
