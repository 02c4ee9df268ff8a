/*
 * Builds DocumentViewModels by combining services held from construction with a per-call document,
 * navigation service, editable flag and delete callback. Each call makes a new view model, so two
 * calls for the same document give separate instances.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.EntityViewModels;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Base.App.ViewModel.Other;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.ViewModelFactories
{
    public class DocumentViewModelFactory : IDocumentViewModelFactory
    {
        private readonly IViewModelEssentials _essentials;
        private readonly IDocumentRepository _documentRepository;
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        /// <summary>
        /// Passed through as is, so every view model made here shares this one Lazy, and the
        /// download factory is resolved when first used.
        /// </summary>
        private readonly Lazy<IFileDownloadViewModelFactory> _fileDownloadViewModelFactory;
        private readonly IPhotoService _photoService;
        private readonly IFileOpenService _fileOpenService;

        public DocumentViewModelFactory(IViewModelEssentials essentials, IDocumentRepository documentRepository,
            IBlobExtensionFactory blobExtensionFactory, Lazy<IFileDownloadViewModelFactory> fileDownloadViewModelFactory,
            IPhotoService photoService, IFileOpenService fileOpenService)
        {
            _essentials = essentials;
            _documentRepository = documentRepository;
            _blobExtensionFactory = blobExtensionFactory;
            _fileDownloadViewModelFactory = fileDownloadViewModelFactory;
            _photoService = photoService;
            _fileOpenService = fileOpenService;
        }

        /// <summary>
        /// The navigation service is given per call rather than held, so each view model navigates
        /// with the caller's service.
        /// </summary>
        public DocumentViewModel GetDocumentViewModel(Document document, INavigationService navigationService, bool isEditable,
            Action<int?> onAfterDeleteAction = null)
        {
            // Argument order follows DocumentViewModel's constructor: isEditable comes before the
            // file open service and the delete callback comes last. The document repository is
            // passed where IRepository of Document is expected.
            return new DocumentViewModel(document, _essentials, navigationService, _documentRepository, _blobExtensionFactory,
                _fileDownloadViewModelFactory, _photoService, isEditable, _fileOpenService, onAfterDeleteAction);
        }
    }
}
