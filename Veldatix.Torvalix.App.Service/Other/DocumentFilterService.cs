/*
 * Builds the document filter text from user settings.
 */
using System;
using Veldatix.Base.Shared.Model.Services;
using Veldatix.Torvalix.App.Interface.Services;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class DocumentFilterService : FilterServiceBase, IDocumentFilterService
    {
        public ValueTuple<bool, string> GetFilterTextFromUserSetting(UserSettings userSettings)
        {
            this.Reset();
            if (userSettings is null)
            {
                return NoFilter;
            }

            // The document types replace the list as they come, without translation or
            // lowercasing, unlike the status-based filter services.
            this.Filter = userSettings.GetDocumentFilterDocumentTypes();
            return this.GetFilterText();
        }
    }
}
