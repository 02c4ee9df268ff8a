/*
 * Builds the filter text for checklist copies from user settings. The translated, lowercased copy
 * statuses come first, then the chosen filter level, looked up in the caller's level dictionary.
 * The base class GetFilterText formats the combined entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class ChecklistFilterService : FilterServiceBase, IChecklistFilterService
    {
        private readonly IEnumDictionary _enumDictionary;

        public ChecklistFilterService(IEnumDictionary enumDictionary)
        {
            this._enumDictionary = enumDictionary;
        }

        public ValueTuple<bool, string> GetFilterTextFromUserSetting(UserSettings userSettings, IReadOnlyDictionary<ChecklistFilterLevelType, string> checklistLevelDictionary)
        {
            this.Reset();
            if (userSettings is null)
            {
                return NoFilter;
            }

            var statuses = userSettings.GetChecklistCopyFilterStatuses();
            if (!statuses.IsNullOrEmpty())
            {
                foreach (var status in statuses)
                {
                    this.Filter = this.Filter.Append(this._enumDictionary.GetTranslation(status).ToLower());
                }
            }

            if (userSettings.ChecklistFilterLevel != null)
            {
                // The level label comes from the caller's dictionary rather than the enum
                // translator, so that dictionary needs an entry for every level a user can save,
                // and a missing key is not handled here. Example: status "open" plus level label
                // "All" gives "open, all".
                this.Filter = this.Filter.Append(checklistLevelDictionary[userSettings.ChecklistFilterLevel.Value].ToLower());
            }

            return this.GetFilterText();
        }
    }
}
