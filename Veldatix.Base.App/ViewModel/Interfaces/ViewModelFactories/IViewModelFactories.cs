/*
 * Factory interfaces for document, file download and loading-state view models and for upload
 * progress reporters.
 */
using System;
using Prism.Navigation;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.Interface.Communicators;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Veldatix.Base.App.ViewModel.Other;

namespace Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories
{
    public interface IDocumentViewModelFactory
    {
        DocumentViewModel GetDocumentViewModel(Document document, INavigationService navigationService, bool isEditable, Action<int?> onAfterDeleteAction = null);
    }

    public interface IFileDownloadViewModelFactory
    {
        /// <summary>
        /// Keyed by document number; DocumentViewModel asks for one on each read of
        /// DownloadViewModel.
        /// </summary>
        FileDownloadViewModel GetFileDownloadViewModel(string documentNo);

        bool DoesFileDownloadExist(string documentNo);
    }

    public interface ILoadingStateViewModelFactory
    {
        ILoadingStateViewModel GetLoadingStateViewModel(string pageName = null);
    }

    public interface IProgressReporterFactory
    {
        /// <summary>
        /// Returns a Progress of UploadDataProgress, whose handler runs on the synchronization
        /// context current when it is constructed.
        /// </summary>
        Progress<UploadDataProgress> GetProgressReporter();
    }
}
