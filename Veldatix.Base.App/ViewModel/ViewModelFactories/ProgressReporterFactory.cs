/*
 * Returns a new Progress<UploadDataProgress> on each call with no handler attached. Callers
 * subscribe to ProgressChanged, and reports are posted to the SynchronizationContext captured when
 * the instance is created.
 */
using System;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;

// ReSharper disable CheckNamespace
namespace Veldatix.Base.App.ViewModel.ViewModelFactories
// ReSharper restore CheckNamespace
{
    public class ProgressReporterFactory : IProgressReporterFactory
    {
        public Progress<UploadDataProgress> GetProgressReporter()
        {
            return new Progress<UploadDataProgress>();
        }
    }
}
