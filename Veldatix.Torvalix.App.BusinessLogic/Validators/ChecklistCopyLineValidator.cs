/*
 * Checks one checklist copy line and collects bullet-prefixed Hard results. Lines that are not
 * visible are skipped entirely. A mandatory line needs a value. A photo-mandatory line needs at
 * least one linked document that did not come from a template version line.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Validators;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Validators;
using Veldatix.Torvalix.App.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;

namespace Veldatix.Torvalix.App.BusinessLogic.Validators
{
    public class ChecklistCopyLineValidator : ValidateBase<ChecklistCopyLine>, IChecklistCopyLineValidator
    {
        private readonly DocumentLinkRepository _documentLinkRepository;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        private const string _bulletCharCode = "•";

        public ChecklistCopyLineValidator(DocumentLinkRepository documentLinkRepository)
        {
            _documentLinkRepository = documentLinkRepository;
        }

        public override void Execute(ChecklistCopyLine checklistCopyLine)
        {
            // Results are cleared on every call because the same instance is reused for each line
            // by ChecklistCopyLinesValidator.
            this.Results.Clear();
            if (!checklistCopyLine.IsVisible)
            {
                return;
            }

            if (checklistCopyLine.Mandatory && checklistCopyLine.ValueIsNullOrEmpty)
            {
                addResult(ValidationResultType.Hard, $"{_bulletCharCode} '{checklistCopyLine.Description}'", _res.msgAnswerIsRequiredFor);
            }

            // The answer check has already run at this point, so this return only skips the photo
            // check.
            if (!checklistCopyLine.PhotoMandatory)
            {
                return;
            }

            string parentTypeChecklistCopyLine = DocumentParentType.ChecklistCopyLine.ToString();
            string parentTypeTemplateVerionLine = DocumentParentType.ChecklistTemplateVersionLine.ToString();

            var documents = _documentLinkRepository.FindSet(x => x.ParentType == parentTypeChecklistCopyLine && x.ParentId == checklistCopyLine.SystemId).ToList();
            // Documents copied from the template keep their DocumentId and are also linked to a
            // template version line, so they do not count. For example, a line with template
            // picture A alone fails, while A plus a newly taken photo B passes.
            if (documents.IsNullOrEmpty() || documents.All(x =>
                _documentLinkRepository.Exists(y => y.DocumentId == x.DocumentId && y.ParentType == parentTypeTemplateVerionLine)))
            {
                addResult(ValidationResultType.Hard, $"{_bulletCharCode} '{checklistCopyLine.Description}'", _res.msgPhotoIsRequiredFor);
            }
        }
    }
}
