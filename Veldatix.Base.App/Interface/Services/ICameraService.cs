/*
 * Declares camera availability, a photo file format string, and an asynchronous capture that
 * yields the photo as a Stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Services
{
    public interface ICameraService
    {
        string PhotoFileFormat { get; }

        bool IsCameraAvailable { get; }

        Task<Stream> TakePhotoAsync();
    }
}
