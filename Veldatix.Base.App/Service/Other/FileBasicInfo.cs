/*
 * Settable holder for a file's bytes, name, size, path and extension flag. IsFileInfoValid needs
 * non-empty bytes and a non-empty name, and ignores size, path and the flag.
 */
using Veldatix.Base.App.Interface.Other;

namespace Veldatix.Base.App.Service.Other
{
    public class FileBasicInfo : IFileBasicInfo
    {
        public byte[] DataArray { get; set; }

        public string FileName { get; set; }

        public long FileSize { get; set; }

        public string FilePath { get; set; }

        public bool IsFileInfoValid => DataArray != null && DataArray.Length > 0 && !string.IsNullOrEmpty(FileName);

        public bool IsExtensionAllowed { get; set; }
    }
}
