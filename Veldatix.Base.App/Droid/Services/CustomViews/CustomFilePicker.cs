/*
 * Wraps the FilePicker plugin's PickFile so that callers get a tuple instead of an exception. The
 * tuple holds either the picked file with a null exception, or a null file with the exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Interface.Services;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;

namespace Veldatix.Base.App.Droid.Services.CustomViews
{
    /// <summary>Lets the user pick a file; hands back the exception instead of throwing it on the picker's thread.</summary>
    public class CustomFilePicker
    {
        private readonly ILoggerService _loggerService;

        public CustomFilePicker(ILoggerService loggerService)
        {
            _loggerService = loggerService;
        }

        public async Task<(FileData File, Exception Exception)> PickFileWithExceptionInfo(IEnumerable<string> allowedFileExtensions)
        {
            try
            {
                // The extension list is copied to an array, and a null list stays null.
                return (await CrossFilePicker.Current.PickFile(allowedFileExtensions?.ToArray()), null);
            }
            catch (Exception exception)
            {
                // The exception is logged before it is handed back, so callers that only inspect
                // the tuple still leave a trace.
                _loggerService.Error(exception, message: "PickFile");
                return (null, exception);
            }
        }
    }
}
