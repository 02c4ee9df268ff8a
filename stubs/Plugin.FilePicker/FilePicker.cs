// Stand-in for Plugin.FilePicker (not the library): the picker returns the file that the device
// stand-in was given to pick (Xamarin.Essentials.FilePicker.FileToPick), or null when none.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData : IDisposable
    {
        public FileData()
        {
        }

        public FileData(string filePath, string fileName)
        {
            FilePath = filePath;
            FileName = fileName;
        }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public byte[] DataArray => FilePath == null ? null : File.ReadAllBytes(FilePath);

        public Stream GetStream() => File.OpenRead(FilePath);

        public void Dispose()
        {
        }
    }

    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new FilePickerImplementation();

        private class FilePickerImplementation : IFilePicker
        {
            /// <summary>
            /// allowedTypes is ignored, unlike the plugin, which limits the picker to those file
            /// types.
            /// </summary>
            public Task<FileData> PickFile(string[] allowedTypes = null)
            {
                var path = Xamarin.Essentials.FilePicker.FileToPick;
                return Task.FromResult(path == null ? null : new FileData(path, Path.GetFileName(path)));
            }
        }
    }
}
