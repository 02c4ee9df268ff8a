/*
 * Adds lookup of a ChecklistOptionValue by a two-part key made of optionSetCode and code, either
 * through Get or through TryGet with an out result.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public partial interface IGeneratedChecklistOptionValueRepository : IRepository<ChecklistOptionValue>
    {
        ChecklistOptionValue Get(string optionSetCode, string code);
        bool TryGet(string optionSetCode, string code, out ChecklistOptionValue result);
    }
}
