/*
 * Contract building issue filter text from user settings, given a lookup from each issue filter
 * level to a string, plus a changed flag.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;
using System.Collections.Generic;

namespace Veldatix.Torvalix.App.Interface.Services
{
    public interface IIssueFilterService
    {
        (bool issueFilterChanged, string issueFilterText) GetFilterTextFromUserSetting(UserSettings userSettings, IReadOnlyDictionary<IssueFilterLevelType, string> issueLevelDictionary);
    }
}
