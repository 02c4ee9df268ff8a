/*
 * Validator contract for a whole checklist copy, through the base IValidate interface.
 */
using Veldatix.Base.App.Interface.Validators;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Validators
{
    public interface IChecklistCopyValidator : IValidate<ChecklistCopy>
    {
    }
}
