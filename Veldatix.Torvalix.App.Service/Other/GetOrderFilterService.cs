/*
 * Turns the GetOrder filter statuses in user settings into filter text. Each status is translated
 * through the enum dictionary, lowercased and appended, and the base class joins the entries
 * behind the filter caption.
 */
using System;
using System.Linq;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class GetOrderFilterService : FilterServiceBase, IGetOrderFilterService
    {
        private readonly IEnumDictionary _enumDictionary;

        public GetOrderFilterService(IEnumDictionary enumDictionary)
        {
            this._enumDictionary = enumDictionary;
        }

        public ValueTuple<bool, string> GetFilterTextFromUserSetting(UserSettings userSettings)
        {
            // Reset runs before the null check, so a later call never shows entries left from an
            // earlier one.
            Reset();

            if (userSettings is null) return NoFilter;

            var statuses = userSettings.GetGetOrderFilterStatuses();
            if (!statuses.IsNullOrEmpty())
            {
                foreach (var status in statuses)
                {
                    this.Filter = this.Filter.Append(this._enumDictionary.GetTranslation(status).ToLower());
                }
            }

            return GetFilterText();
        }
    }
}
