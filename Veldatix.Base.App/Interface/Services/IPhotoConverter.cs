/*
 * Declares conversions of photo bytes to an ImageSource or a Base64 string, and back to bytes from
 * Base64 or a Stream.
 */
using System.IO;
using Xamarin.Forms;

namespace Veldatix.Base.App.Interface.Services
{
    public interface IPhotoConverter
    {
        ImageSource ToImageSource(byte[] photoBytes);

        string ToBase64(byte[] photoBytes);

        byte[] ToBytes(string photoAsBase64);

        byte[] ToBytes(Stream input);
    }
}
