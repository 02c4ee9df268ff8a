/*
 * Builds filter text from UserSettings and a read-only map from ChecklistFilterLevelType to
 * string, and returns a success flag with the text.
 */
using System.Collections.Generic;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Interface.Services
{
    public interface IChecklistFilterService
    {
        (bool success, string text) GetFilterTextFromUserSetting(
            UserSettings userSettings,
            IReadOnlyDictionary<ChecklistFilterLevelType, string> checklistLevelDictionary);
    }
}
