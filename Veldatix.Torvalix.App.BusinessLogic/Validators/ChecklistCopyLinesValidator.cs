/*
 * Validates every line of a checklist copy and gathers the line results into this validator's own
 * list. All of the copy's lines are loaded and passed to the dependency manager's Init before any
 * line is checked. Each line then goes through the single shared line validator.
 */
using System.Collections.Generic;
using System.Linq;
using Veldatix.Torvalix.App.Interface.Validators;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Validators;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.BusinessLogic.Validators
{
    public class ChecklistCopyLinesValidator : ValidateBase<ChecklistCopy>, IChecklistCopyLinesValidator
    {
        private readonly IChecklistCopyLineRepository _checklistCopyLineRepository;
        private readonly IChecklistCopyLineValidator _checklistCopyLineValidator;
        private readonly IChecklistDependencyMgt _checklistDependencyMgt;

        public ChecklistCopyLinesValidator(IChecklistCopyLineRepository checklistCopyLineRepository,
            IChecklistCopyLineValidator checklistCopyLineValidator, IChecklistDependencyMgt checklistDependencyMgt)
        {
            _checklistCopyLineRepository = checklistCopyLineRepository;
            _checklistCopyLineValidator = checklistCopyLineValidator;
            _checklistDependencyMgt = checklistDependencyMgt;
        }

        public override void Execute(ChecklistCopy checklistCopy)
        {
            this.Results.Clear();

            var checklistCopyLines = _checklistCopyLineRepository.FindSet(x => x.ChecklistCopyId == checklistCopy.SystemId).ToList();
            // Init receives the full line list before the loop, so any state it builds is in place
            // before the first line is validated.
            _checklistDependencyMgt.Init(checklistCopyLines);

            foreach (var checklistCopyLine in checklistCopyLines)
            {
                // The shared line validator clears its Results on each Execute, so any failures
                // are copied out here before the next line overwrites them.
                _checklistCopyLineValidator.Execute(checklistCopyLine);
                if (!_checklistCopyLineValidator.IsCheckOk(ValidationResultType.None))
                {
                    // The results are appended, so a copy with two failing lines reports both, in
                    // the order the lines were loaded.
                    this.Results.AddRange(_checklistCopyLineValidator.Results);
                }
            }
        }
    }
}
