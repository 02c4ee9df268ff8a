/*
 * Completes a checklist copy after validating it. Finish runs the validator on the copy. If the
 * validator does not pass the check at the Error level, its grouped messages are shown in an alert
 * and false is returned, leaving the copy unchanged. Otherwise the copy is stamped as finished and
 * true is returned. Nothing is persisted here; the updated copy is only changed in memory.
 */
using System;
using System.Runtime.CompilerServices;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Interface.Validators;
using Veldatix.Torvalix.App.Interface.Validators;
using Veldatix.Torvalix.App.Interface.Other;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;
using Veldatix.Torvalix.Shared.Model.Enums;
using Prism.Commands;
using Veldatix.Base.App.Interface.Enums;
using Prism.AppModel;
using Prism.Services;
using Veldatix.Torvalix.App.Interface.Repositories;
using System.Threading.Tasks;

namespace Veldatix.Torvalix.App.BusinessLogic.Other
{
    public class ChecklistCopyFinisher : IChecklistCopyFinisher
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
        private readonly IChecklistCopyValidator _checklistCopyValidator;
        /// <summary>
        /// The dialog service is resolved through Value only when an error alert actually has to be
        /// shown.
        /// </summary>
        private readonly Lazy<IPageDialogService> _pageDialogService;
        private readonly ILogin _login;

        public ChecklistCopyFinisher(IChecklistCopyValidator checklistCopyValidator, Lazy<IPageDialogService> pageDialogService, ILogin login)
        {
            _checklistCopyValidator = checklistCopyValidator;
            _pageDialogService = pageDialogService;
            _login = login;
        }

        public async Task<bool> Finish(ChecklistCopy checklistCopy)
        {
            // The validator must run first, because IsCheckOk and GetGroupedMessage read the
            // results from this Execute call.
            _checklistCopyValidator.Execute(checklistCopy);
            if (!_checklistCopyValidator.IsCheckOk(ValidationResultType.Error))
            {
                var message = _checklistCopyValidator.GetGroupedMessage();
                await _pageDialogService.Value.DisplayAlertAsync(_res.ErrorsFound, message, _res.OK);
                return false;
            }

            checklistCopy.Status = ChecklistCopyStatusType.Finished;
            // The finish time is local time from DateTime.Now, and the finisher is the ResourceNo
            // of the logged-in user.
            checklistCopy.FinishedOn = DateTime.Now;
            checklistCopy.FinishedBy = _login.ResourceNo;
            return true;
        }

    }
}
