namespace Veldatix.Base.App.Interface.Storage
{
    public interface IPersonalFolderService
    {
        /// <summary>
        /// Both arguments are full path names.
        /// </summary>
        void CopyFileToExternalStorage(string fromFilePathName, string toFilePathName);

        /// <summary>
        /// Returns the external storage location to store the exported zip file
        /// </summary>
        /// <returns></returns>
        string ExternalStorageLocation();
    }
}
