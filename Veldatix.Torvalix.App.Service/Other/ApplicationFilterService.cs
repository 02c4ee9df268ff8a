/*
 * Turns the application filter statuses stored in a user's settings into a display text for the
 * filter bar. Each status is translated, lowercased and added to the base class Filter list, which
 * GetFilterText then joins behind the localized filter caption.
 */
using System;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class ApplicationFilterService : FilterServiceBase, IApplicationFilterService
    {
        private readonly IEnumDictionary _enumDictionary;

        public ApplicationFilterService(IEnumDictionary enumDictionary)
        {
            this._enumDictionary = enumDictionary;
        }


        public ValueTuple<bool, string> GetFilterTextFromUserSetting(UserSettings userSettings)
        {
            // Clears the previous call's entries first, so a null settings object also leaves no
            // stale filter behind.
            this.Reset();
            if (userSettings is null)
            {
                return NoFilter;
            }

            var statuses = userSettings.GetApplicationFilterStatuses();
            if (!statuses.IsNullOrEmpty())
            {
                foreach (var status in statuses)
                {
                    this.Filter = this.Filter.Append(this._enumDictionary.GetTranslation(status).ToLower());
                }
            }

            return this.GetFilterText();
        }
    }
}
