using System.Threading.Tasks;

namespace Veldatix.Base.App.Interface.Services
{
    /// <summary>
    /// Image work done per platform. Every method takes and returns raw bytes asynchronously.
    /// </summary>
    public interface IPhotoServiceOnPlatform
    {
        /// <summary>
        /// Resizes the image to the limits given by height and width. Maintains aspect ratio, so will not exactly match the height and width
        /// </summary>
        /// <param name="originalBytes"></param>
        /// <param name="maxHeight"></param>
        /// <param name="maxWidth"></param>
        /// <returns></returns>
        Task<byte[]> CreateThumbnailAsync(byte[] originalBytes, int maxHeight, int maxWidth);

        /// <summary>
        /// This method is dependent on the implementation of ConvertToJpeg. If you are given a .MP4 for example, you need
        /// to implement your own method of resizing an .MP4
        /// </summary>
        /// <param name="originalBytes"></param>
        /// <param name="maxSizeInMb"></param>
        /// <returns></returns>
        Task<byte[]> ResizeImage(byte[] originalBytes, decimal maxSizeInMb);

        /// <summary>
        /// ResizeImage depends on this conversion, so formats it cannot handle affect resizing too.
        /// </summary>
        Task<byte[]> ConvertToJpegAsync(byte[] originalBytes);
    }
}
