/*
 * Hands out download view models by document number and tracks the ones in progress. Every call
 * first drops tracked entries whose status is not Started. It then asks the repository whether the
 * document's blob is already bound. If so, it returns a new view model marked Finished that is not
 * tracked. Otherwise it reuses a tracked view model for that document, or creates, tracks and
 * returns one marked NotStarted. DoesFileDownloadExist runs the same checks without creating
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Replicators;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Services;

// ReSharper disable CheckNamespace
namespace Veldatix.Base.App.ViewModel.ViewModelFactories
// ReSharper restore CheckNamespace
{
    // ReSharper disable once UnusedMember.Global 
    public class FileDownloadViewModelFactory : IFileDownloadViewModelFactory
    {
        private readonly IDocumentRepository _documentRepository;
        /// <summary>
        /// Holds only downloads still tracked after the last pruning; entries are matched by
        /// ParentNo.
        /// </summary>
        private readonly List<FileDownloadViewModel> _fileDownloads;
        /// <summary>
        /// Passed to each view model still wrapped in Lazy, so the replicator is resolved only when
        /// needed.
        /// </summary>
        private readonly Lazy<IMainReplicator> _mainReplicator;
        private readonly IPageDialogService _pageDialogService;

        public FileDownloadViewModelFactory(Lazy<IMainReplicator> mainReplicator, IDocumentRepository documentRepository,
            IPageDialogService pageDialogService)
        {
            _fileDownloads = new List<FileDownloadViewModel>();
            _mainReplicator = mainReplicator;
            _documentRepository = documentRepository;
            _pageDialogService = pageDialogService;
        }

        public FileDownloadViewModel GetFileDownloadViewModel(string documentNo)
        {
            // The pruning also removes NotStarted entries. If "D1" was handed out as NotStarted
            // and the caller has not started it by the next call, that call discards it and
            // creates a new view model.
            clearPassiveDownloads();
            // The repository is checked first, so a bound blob yields Finished even while an older
            // tracked download exists.
            if (isBlobDownloaded(documentNo, out var fileDownloadViewModel))
                return fileDownloadViewModel;
            fileDownloadViewModel = _fileDownloads.FirstOrDefault(x => x.ParentNo == documentNo);
            if (fileDownloadViewModel != null)
                return fileDownloadViewModel;
            fileDownloadViewModel = new FileDownloadViewModel(documentNo, _mainReplicator, _pageDialogService,
                FileDownloadStatus.NotStarted);
            _fileDownloads.Add(fileDownloadViewModel);
            return fileDownloadViewModel;
        }

        public bool DoesFileDownloadExist(string documentNo)
        {
            // The same pruning applies here, so a NotStarted entry created earlier counts only
            // until the next pruning call.
            clearPassiveDownloads();
            if (isBlobDownloaded(documentNo, out _))
                return true;
            var isFileDownload = _fileDownloads.FirstOrDefault(x => x.ParentNo == documentNo);
            return isFileDownload != null;
        }

        private void clearPassiveDownloads()
        {
            var removeItems = _fileDownloads
                .Where(x => x.DownloadStatus != FileDownloadStatus.Started)
                .ToList();
            foreach (var removeItem in removeItems)
                _fileDownloads.Remove(removeItem);
        }

        private bool isBlobDownloaded(string documentNo, out FileDownloadViewModel fileDownload)
        {
            // Set before the early return so the out parameter is null whenever false is returned.
            fileDownload = null;
            var document = _documentRepository.Get(documentNo);
            if (!document.IsBlobBinded())
                return false;
            fileDownload = new FileDownloadViewModel(documentNo, _mainReplicator, _pageDialogService,
                FileDownloadStatus.Finished);
            return true;
        }
    }
}
