/*
 * Basic facts about a file: read-only bytes, name, size and path, a validity check and an
 * extension-allowed flag.
 */
namespace Veldatix.Base.App.Interface.Other
{
    public interface IFileBasicInfo
    {
        byte[] DataArray { get; }

        string FileName { get; set; }

        long FileSize { get; set; }

        string FilePath { get; set; }

        bool IsFileInfoValid { get; }

        bool IsExtensionAllowed { get; set; }
    }
}
