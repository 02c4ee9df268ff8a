/*
 * Builds the issue filter text from user settings in a fixed order: translated, lowercased
 * statuses, then the level label from the caller's dictionary, then the issue type, then a
 * my-issues marker. The base class joins the entries after the filter caption.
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
    public class IssueFilterService : FilterServiceBase, IIssueFilterService
    {
        private readonly IEnumDictionary _enumDictionary;

        public IssueFilterService(IEnumDictionary enumDictionary)
        {
            this._enumDictionary = enumDictionary;
        }

        public ValueTuple<bool, string> GetFilterTextFromUserSetting(UserSettings userSettings, IReadOnlyDictionary<IssueFilterLevelType, string> issueLevelDictionary)
        {
            Reset();
            if (userSettings is null) return NoFilter;

            var statuses = userSettings.GetIssueFilterStatuses();
            if (!statuses.IsNullOrEmpty())
            {
                foreach (var status in statuses)
                {
                    this.Filter = this.Filter.Append(this._enumDictionary.GetTranslation(status).ToLower());
                }
            }

            if(userSettings.IssueFilterLevel != null)
            {
                // The level label comes from the passed dictionary, so it has to contain the saved
                // level.
                this.Filter = this.Filter.Append(issueLevelDictionary[userSettings.IssueFilterLevel.Value].ToLower());
            }

            if(!userSettings.IssueFilterType.IsNullOrEmpty())
            {
                // The type text is shown as stored, keeping its case.
                this.Filter = this.Filter.Append(userSettings.IssueFilterType);
            }

            if(!userSettings.IssueFilterResponsiblePerson.IsNullOrEmpty())
            {
                // Only the presence of a responsible person matters: the fixed my-issues caption
                // is shown, not the person's value.
                this.Filter = this.Filter.Append(this.EmbeddedResources.MyIssues.ToLower());
            }

            return GetFilterText();
        }
    }
}
