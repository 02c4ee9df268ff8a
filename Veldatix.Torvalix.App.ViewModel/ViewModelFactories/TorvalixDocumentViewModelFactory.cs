/*
 * Creates a TorvalixDocumentViewModel for a document, first checking whether the project has any
 * plots or elements. A document that has a DocumentNo is built straight away, with no link lists
 * and as not editable. For any other document, the links to projects, elements and plots are read
 * from the document-link repository. Each linked parent is then looked up to collect its number or
 * code, and these lists go to the view model together with the caller's edit flag.
 */
using System;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.App.ViewModel.Interfaces.ViewModelFactories;
using Veldatix.Base.App.ViewModel.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Interfaces.ViewModelFactories;
using Prism.Navigation;

namespace Veldatix.Torvalix.App.ViewModel.ViewModelFactories
{
    public class TorvalixDocumentViewModelFactory : ITorvalixDocumentViewModelFactory
    {
        private readonly IViewModelEssentials _viewModelEssentials;
        private readonly ITorvalixDocumentRepository _documentRepository;
        private readonly IDocumentLinkRepository _documentLinkRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IElementRepository _elementRepository;
        private readonly IPlotRepository _plotRepository;
        private readonly ISqliteBlobStorage _blobStorage;
        private readonly IBlobExtensionFactory _blobExtensionFactory;
        /// <summary>
        /// The file-download factory is held as a Lazy and passed on as a Lazy, so its value is
        /// created only if a view model reads it.
        /// </summary>
        private readonly Lazy<IFileDownloadViewModelFactory> _fileDownloadViewModelFactory;
        private readonly IPhotoService _photoService;
        private readonly IFileOpenService _fileOpenService;

        public TorvalixDocumentViewModelFactory(
            IViewModelEssentials viewModelEssentials,
            ITorvalixDocumentRepository documentRepository,
            IDocumentLinkRepository documentLinkRepository,
            IProjectRepository projectRepository,
            IElementRepository elementRepository,
            IPlotRepository plotRepository,
            ISqliteBlobStorage blobStorage,
            IBlobExtensionFactory blobExtensionFactory,
            Lazy<IFileDownloadViewModelFactory> fileDownloadViewModelFactory,
            IPhotoService photoService,
            IFileOpenService fileOpenService,
            IAppFeatureController appFeatureController)
        {
            _viewModelEssentials = viewModelEssentials;
            _documentRepository = documentRepository;
            _documentLinkRepository = documentLinkRepository;
            _projectRepository = projectRepository;
            _elementRepository = elementRepository;
            _plotRepository = plotRepository;
            _blobStorage = blobStorage;
            _blobExtensionFactory = blobExtensionFactory;
            _fileDownloadViewModelFactory = fileDownloadViewModelFactory;
            _photoService = photoService;
            _fileOpenService = fileOpenService;
        }

        public TorvalixDocumentViewModel GetDocumentViewModel(
            Document document,
            INavigationService navigationService,
            Guid? projectId,
            bool isEditable,
            Action<int?> onAfterDeleteAction = null,
            Func<Guid?, System.Threading.Tasks.Task> navigateToDetailsAction = null)
        {
            // Both existence checks run before the branch because both constructor calls take
            // them.
            var existsAnyPlots = _plotRepository.Exists(x => x.ProjectId == projectId);
            var existsAnyElements = _elementRepository.Exists(x => x.ProjectId == projectId);
            
            // A document with a number gets null project, element and plot lists, and isEditable
            // is forced to false whatever the caller passed. No link lookups are made on this
            // path.
            if (!string.IsNullOrEmpty(document.DocumentNo))
            {
                return new TorvalixDocumentViewModel(document, _viewModelEssentials, navigationService, _documentRepository,
                _blobStorage, _blobExtensionFactory, _fileDownloadViewModelFactory, _fileOpenService, _photoService, projectId, null,
                null, null, existsAnyPlots, existsAnyElements, false, onAfterDeleteAction, navigateToDetailsAction);
            }
            // ParentType is compared as text, so each DocumentParentType value is converted to its
            // name once, before its query.
            var projectParentType = DocumentParentType.Project.ToString();
            var documentLinksForProject = _documentLinkRepository.FindSet(x => x.ParentType == projectParentType && x.DocumentId == document.SystemId);
            var elementParentType = DocumentParentType.Element.ToString();
            var documentLinksForElement = _documentLinkRepository.FindSet(x => x.ParentType == elementParentType && x.DocumentId == document.SystemId);
            var plotParentType = DocumentParentType.Plot.ToString();
            var documentLinksForPlot = _documentLinkRepository.FindSet(x => x.ParentType == plotParentType && x.DocumentId == document.SystemId);

            // There is one repository lookup per link. For example, a document linked to three
            // projects and two plots yields three project numbers, two plot numbers and an empty
            // elementCodes list. Each lookup reads No or Code directly from the GetById result, so
            // it expects every linked parent to be found.
            var projectNos = new System.Collections.Generic.List<string>();
            foreach (var item in documentLinksForProject)
            {
                projectNos.Add(_projectRepository.GetById(item.ParentId).No);
            }

            var elementCodes = new System.Collections.Generic.List<string>();
            foreach (var item in documentLinksForElement)
            {
                elementCodes.Add(_elementRepository.GetById(item.ParentId).Code);
            }

            var plotNos = new System.Collections.Generic.List<string>();
            foreach (var item in documentLinksForPlot)
            {
                plotNos.Add(_plotRepository.GetById(item.ParentId).No);
            }

            // On this path the three lists are never null, though they may be empty, and the
            // caller's isEditable is used.
            return new TorvalixDocumentViewModel(document, _viewModelEssentials, navigationService, _documentRepository,
                _blobStorage, _blobExtensionFactory, _fileDownloadViewModelFactory, _fileOpenService, _photoService, projectId, projectNos,
                elementCodes, plotNos, existsAnyPlots, existsAnyElements, isEditable, onAfterDeleteAction, navigateToDetailsAction);
        }
    }
}
