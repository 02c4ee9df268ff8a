/*
 * Validates a whole checklist copy. It checks for a signature when the copy requires one, then
 * adds the results of the lines validator. The signature result, when there is one, always comes
 * before the line results.
 */
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Validators;
using Veldatix.Torvalix.App.Interface.Validators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;

namespace Veldatix.Torvalix.App.BusinessLogic.Validators
{
    public class ChecklistCopyValidator : ValidateBase<ChecklistCopy>, IChecklistCopyValidator
    {
        private readonly ISignatureRepository _signatureRepository;
        private readonly IChecklistCopyLinesValidator _checklistCopyLinesValidator;
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        private const string _bulletCharCode = "•";

        public ChecklistCopyValidator(ISignatureRepository signatureRepository, 
            IChecklistCopyLinesValidator checklistCopyLinesValidator)
        {
            _signatureRepository = signatureRepository;
            _checklistCopyLinesValidator = checklistCopyLinesValidator;
        }

        public override void Execute(ChecklistCopy checklistCopy)
        {
            this.Results.Clear();

            if (checklistCopy.SignatureMandatory)
            {
                // Any signature whose ParentId is the copy's SystemId satisfies the check; the
                // signature itself is not inspected.
                if (!_signatureRepository.TryGet(x => x.ParentId == checklistCopy.SystemId, out _))
                {
                    // The message identifies the copy by its No, which ChecklistCopyCreator sets
                    // to an empty string.
                    addResult(ValidationResultType.Hard, $"{_bulletCharCode} '{checklistCopy.No}'", _res.msgSignatureIsRequiredForChecklist);
                }
            }

            // Line checks run whether or not the signature check failed, so the user sees all
            // problems at once.
            _checklistCopyLinesValidator.Execute(checklistCopy);
            if (!_checklistCopyLinesValidator.IsCheckOk(ValidationResultType.None))
            {
                this.Results.AddRange(_checklistCopyLinesValidator.Results);
            }
        }
    }
}
