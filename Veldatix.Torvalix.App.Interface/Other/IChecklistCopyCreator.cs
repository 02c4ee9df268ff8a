/*
 * Declares a synchronous factory that builds a ChecklistCopy from a nullable project id, a
 * checklist code, a description, a date and a LinkedToType with a target id. The signer and
 * emailSigner arguments are optional and are null when omitted.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Interface.Other
{
    public interface IChecklistCopyCreator
    {
        ChecklistCopy Create(
            Guid? projectId,
            string checklistCode,
            string description,
            DateTime date,
            LinkedToType linkedToType,
            Guid? linkedToId,
            string signer = null,
            string emailSigner = null
        );

    }
}
