/*
 * Creates a working checklist copy from the template version behind a checklist code, and returns
 * null without writing anything when the checklist or its template version cannot be found. Create
 * checks the checklist and its project link, writes the copy header and its link, then loads the
 * template version's lines. Two passes follow. The first inserts one copy line per template line,
 * along with that line's comments and document links. The second rebuilds the line dependencies.
 * The second pass finds copy lines by copy id and LineNo, so it only works after the first pass
 * has inserted them.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.FeatureToggles;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.Shared.Model.Enums;
using Mapster;
using DocumentParentType = Veldatix.Torvalix.App.Model.Enums.DocumentParentType;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Torvalix.App.BusinessLogic.Other
{
    public class ChecklistCopyCreator : IChecklistCopyCreator
    {
        private readonly IChecklistRepository _checklistRepository;
        private readonly IChecklistLinkRepository _checklistLinkRepository;
        private readonly IChecklistCopyRepository _checklistCopyRepository;
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        private readonly IChecklistCopyLineDependencyRepository _checklistCopyLineDependencyRepository;
        private readonly IChecklistCopyLineCommentRepository _checklistCopyLineCommentRepository;
        private readonly IChecklistCopyLinkRepository _checklistCopyLinkRepository;
        private readonly IChecklistTemplateVersionRepository _checklistTemplateVersionRepository;
        private readonly IChecklistTemplateVersionLineRepository _checklistTemplateVersionLineRepository;
        private readonly IChecklistTemplateVersionLineDependencyRepository _checklistTemplateVersionLineDependencyRepository;
        private readonly IChecklistTemplateVersionLineCommentRepository _checklistTemplateVersionLineCommentRepository;
        private readonly IDocumentLinkRepository _documentLinkRepository;
        private readonly IPageDialogService _pageDialogService;
        private readonly IAppFeatureController _appFeatureController;

        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public ChecklistCopyCreator(IChecklistRepository checklistRepository, IChecklistLinkRepository checklistLinkRepository,
            IChecklistCopyRepository checklistCopyRepository, IChecklistCopyLineRepository checklistCopyLineRepository,
            IChecklistCopyLineDependencyRepository checklistCopyLineDependencyRepository, 
            IChecklistCopyLineCommentRepository checklistCopyLineCommentRepository,
            IChecklistCopyLinkRepository checklistCopyLinkRepository, IChecklistTemplateVersionRepository checklistTemplateVersionRepository, 
            IChecklistTemplateVersionLineRepository checklistTemplateVersionLineRepository, 
            IChecklistTemplateVersionLineDependencyRepository checklistTemplateVersionLineDependencyRepository,
            IChecklistTemplateVersionLineCommentRepository checklistTemplateVersionLineCommentRepository,
            IDocumentLinkRepository documentLinkRepository, IPageDialogService pageDialogService, IAppFeatureController appFeatureController)
        {
            _checklistRepository = checklistRepository;
            _checklistLinkRepository = checklistLinkRepository;
            _checklistCopyRepository = checklistCopyRepository;
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistCopyLineDependencyRepository = checklistCopyLineDependencyRepository;
            _checklistCopyLineCommentRepository = checklistCopyLineCommentRepository;
            _checklistCopyLinkRepository = checklistCopyLinkRepository;
            _checklistTemplateVersionRepository = checklistTemplateVersionRepository;
            _checklistTemplateVersionLineRepository = checklistTemplateVersionLineRepository;
            _checklistTemplateVersionLineDependencyRepository = checklistTemplateVersionLineDependencyRepository;
            _checklistTemplateVersionLineCommentRepository = checklistTemplateVersionLineCommentRepository;
            _documentLinkRepository = documentLinkRepository;
            _pageDialogService = pageDialogService;
            _appFeatureController = appFeatureController;
        }

        /// <summary>
        /// Returns the inserted copy, or null in two cases: the checklist is not usable for the
        /// project (a warning is shown), or its template version is missing (nothing is shown).
        /// </summary>
        public ChecklistCopy Create(Guid? projectId, string checklistCode, string description, DateTime date, LinkedToType linkedToType,
            Guid? linkedToId, string signer, string emailSigner)
        {
            // The checklist must exist under this code and have a link of type Project to
            // projectId. When TryGet fails, the || stops there, so Exists never runs with an unset
            // checklist.
            if (!_checklistRepository.TryGet(x => x.Code == checklistCode, out Checklist checklist) ||
                !_checklistLinkRepository.Exists(x => x.LinkedToType == LinkedToType.Project && x.LinkedToId == projectId &&
                x.ChecklistId == checklist.SystemId))
            {
                // The warning text names the requested code, and returning null tells the caller
                // that no copy, line or link was written.
                _pageDialogService.DisplayAlertAsync(_res.Warning,
                    string.Format(_res.msgBaseChecklistIsNotLinkedToProjectNoChecklistIsCreated, checklistCode)
                    , _res.Cancel);
                return null;
            }

            // The template version is looked up by the code and version stored on the checklist
            // itself, not by anything the caller passed.
            if (!_checklistTemplateVersionRepository.TryGet(checklist.ChecklistTemplateCode, checklist.ChecklistTemplateVersion,
                out ChecklistTemplateVersion checklistTemplateVersion))
            {
                return null;
            }

            // The header starts Active with an empty No and takes SignatureMandatory from the
            // template version, so ChecklistCopyValidator later requires a signature exactly when
            // the template did.
            var checklistCopy = new ChecklistCopy
            {
                SystemId = Guid.NewGuid(),
                ProjectId = projectId,
                No = string.Empty,
                ChecklistCode = checklistCode,
                ChecklistTemplateCode = checklistTemplateVersion.ChecklistTemplateCode,
                ChecklistTemplateVersion = checklistTemplateVersion.Version,
                Description = description,
                Date = date,
                Status = ChecklistCopyStatusType.Active,
                SignatureMandatory = checklistTemplateVersion.SignatureMandatory,
                Signer = signer,
                EmailSigner = emailSigner
            };
            // The header is inserted with its freshly generated SystemId before any lines, because
            // every copy line, and the link below, refers to that id.
            _checklistCopyRepository.Insert(checklistCopy, InsertOptions.KeepKeyFields);

            // The copy's own link uses linkedToType and linkedToId, separate from the projectId
            // check above.
            _checklistCopyLinkRepository.AddLink(checklistCopy.SystemId, linkedToType, linkedToId);

            // With the dependencies feature on, template lines are matched by the version's
            // SystemId; otherwise they are matched by its Idx.
            var checklistTemplateVersionLines = _appFeatureController.IsChecklistDependenciesAvailable()
                ? _checklistTemplateVersionLineRepository.FindSet(x => x.ChecklistTemplateVersionId == checklistTemplateVersion.SystemId).ToList()
                : _checklistTemplateVersionLineRepository.FindSet(x => x.ChecklistTemplateVersionIdx == checklistTemplateVersion.Idx).ToList();
            // Lines must exist before dependencies are copied, because
            // copyTemplateLineDependencies looks up copy lines by LineNo.
            copyTemplateLines(checklistCopy, checklistTemplateVersionLines);
            copyTemplateLineDependencies(checklistCopy, checklistTemplateVersionLines);

            return checklistCopy;
        }

        private void copyTemplateLines(ChecklistCopy checklistCopy, IList<ChecklistTemplateVersionLine> checklistTemplateVersionLines)
        {
            foreach (var checklistTemplateVersionLine in checklistTemplateVersionLines)
            {
                // Mapster copies the same-named properties from the template line, including
                // LineNo, which later links dependencies. The lines below then replace the keys
                // and answers that must not carry over.
                var checklistCopyLine = checklistTemplateVersionLine.Adapt<ChecklistCopyLine>();

                // A new SystemId and a cleared Idx keep the copy line from taking on the template
                // line's keys.
                checklistCopyLine.SystemId = Guid.NewGuid();
                checklistCopyLine.Idx = null;

                checklistCopyLine.ChecklistCopyId = checklistCopy.SystemId;

                // Answers always start blank, so a Mandatory line fails ChecklistCopyLineValidator
                // until someone fills it in.
                checklistCopyLine.Value = string.Empty;
                checklistCopyLine.OptionValueCode = string.Empty;
                _checklistCopyLineRepository.Insert(checklistCopyLine, InsertOptions.KeepKeyFields);

                // Comments and documents are attached per line, using the new copy line's SystemId
                // as their parent.
                copyTemplateLineComments(checklistTemplateVersionLine, checklistCopyLine);
                copyTemplateLineDocuments(checklistTemplateVersionLine, checklistCopyLine);
            }
        }
        
        private void copyTemplateLineComments(ChecklistTemplateVersionLine checklistTemplateVersionLine, ChecklistCopyLine checklistCopyLine)
        {
            // Each template line comment becomes a new copy line comment holding only the text,
            // inserted with a cleared Idx.
            foreach (var checklistTemplateVersionLineComment in _checklistTemplateVersionLineCommentRepository
                .FindSet(x => x.ChecklistTemplateVersionLineId == checklistTemplateVersionLine.SystemId).ToList())
            {
                var checkListCopyLineComment = new ChecklistCopyLineComment()
                {
                    ChecklistCopyLineId = checklistCopyLine.SystemId,
                    Idx = null,
                    Comment = checklistTemplateVersionLineComment.Comment
                };

                _checklistCopyLineCommentRepository.Insert(checkListCopyLineComment, InsertOptions.None);
            }
        }

        private void copyTemplateLineDocuments(ChecklistTemplateVersionLine checklistTemplateVersionLine, ChecklistCopyLine checklistCopyLine)
        {
            // Document links are found by a string parent type plus parent id, so the enum name is
            // compared as text.
            string documentParentType = DocumentParentType.ChecklistTemplateVersionLine.ToString();

            foreach (var documentLink in _documentLinkRepository.FindSet(x => x.ParentType == documentParentType &&
                x.ParentId == checklistTemplateVersionLine.SystemId).ToList())
            {
                // The fetched link object is retargeted at the copy line and inserted as a new
                // row. Its DocumentId is unchanged, so the template line and the copy line point
                // to the same document, and ChecklistCopyLineValidator relies on this to tell
                // inherited pictures from new photos.
                documentLink.Idx = null;
                documentLink.ParentType = DocumentParentType.ChecklistCopyLine.ToString();
                documentLink.ParentId = checklistCopyLine.SystemId;

                _documentLinkRepository.Insert(documentLink, InsertOptions.None);
            }
        }

        /// <summary>
        /// A second pass over the same template line list that turns template dependencies into
        /// dependencies between copy lines.
        /// </summary>
        private void copyTemplateLineDependencies(ChecklistCopy checklistCopy, IList<ChecklistTemplateVersionLine> checklistTemplateVersionLines)
        {
            foreach (var checklistTemplateVersionLine in checklistTemplateVersionLines)
            {
                // The copy line for this template line is found by the copy's id and the shared
                // LineNo.
                var checklistCopyLine = _checklistCopyLineRepository.Get(x => x.ChecklistCopyId == checklistCopy.SystemId &&
                    x.LineNo == checklistTemplateVersionLine.LineNo);
                var dependenciesFromId = checklistTemplateVersionLine.InheritDependenciesFromId.IsNullOrEmpty() 
                    ? checklistTemplateVersionLine.SystemId : checklistTemplateVersionLine.InheritDependenciesFromId;
                foreach (var checklistTemplateVersionLineDependency in _checklistTemplateVersionLineDependencyRepository
                    .FindSet(x => x.ChecklistTemplateVersionLineId == dependenciesFromId).ToList())
                {
                    // Each dependency points at a template line; its LineNo is then used to find
                    // the matching line in this copy.
                    var dependingOnTemplateVersionLine = _checklistTemplateVersionLineRepository
                        .GetById(checklistTemplateVersionLineDependency.DependingOnId);
                    var dependantOnChecklistCopyLine = _checklistCopyLineRepository.Get(x => x.ChecklistCopyId == checklistCopy.SystemId &&
                        x.LineNo == dependingOnTemplateVersionLine.LineNo);

                    // The adapted dependency keeps its other fields, while its owner and target
                    // are re-pointed at copy lines and it gets a new SystemId.
                    var checklistCopyLineDependency = checklistTemplateVersionLineDependency.Adapt<ChecklistCopyLineDependency>();

                    checklistCopyLineDependency.SystemId = Guid.NewGuid();
                    checklistCopyLineDependency.Idx = null;
                    checklistCopyLineDependency.ChecklistCopyLineId = checklistCopyLine.SystemId;
                    checklistCopyLineDependency.DependingOnId = dependantOnChecklistCopyLine.SystemId;
                    _checklistCopyLineDependencyRepository.Insert(checklistCopyLineDependency, InsertOptions.KeepKeyFields);
                }
            }
        }
    }
}
