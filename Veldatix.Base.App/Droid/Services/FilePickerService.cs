using System.Collections.Generic;
using System.Threading.Tasks;
using Veldatix.Base.App.Droid.Services.CustomViews;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Other;
using Plugin.FilePicker.Abstractions;

namespace Veldatix.Base.App.Droid.Services
{
    public class FilePickerService : IFilePickerService
    {
        private readonly ILoggerService _loggerService;

        public FilePickerService(ILoggerService loggerService)
        {
            _loggerService = loggerService;
        }

        /// <summary>
        /// A null pick result yields an empty FileBasicInfo whose FileSize is 0.
        /// </summary>
        public async Task<IFileBasicInfo> PickFileAsync(IEnumerable<string> allowedFileExtensions = null)
        {
            FileData pickedFile;

            var emptyFileData = new FileData();
            (pickedFile, var exception) = await new CustomFilePicker(_loggerService).PickFileWithExceptionInfo(allowedFileExtensions);

            /*
             * if this functionality is runned in different thread the exception is handled in the code - crash is triggered
             * without return 0 is returned which is confusing for user - saying the file has a size of 0 kB
             */
            if (exception != null)
            {
                // The picker's exception is rethrown here instead of returning an empty result.
                throw exception;
            }

            // With nothing picked, an empty FileData lets the fields below be read without null
            // checks.
            pickedFile ??= emptyFileData;

            return new FileBasicInfo()
            {
                FileName = pickedFile.FileName,
                DataArray = pickedFile.DataArray,
                FilePath = pickedFile.FilePath,
                FileSize = pickedFile.DataArray?.Length ?? 0
            };
        }
    }
}
