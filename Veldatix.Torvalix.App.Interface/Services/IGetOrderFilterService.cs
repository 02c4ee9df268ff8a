/*
 * Contract turning user settings into map filter text plus a changed flag.
 */
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Services
{
    public interface IGetOrderFilterService
    {
        (bool mapFilterChanged, string mapFilterText) GetFilterTextFromUserSetting(UserSettings userSettings);
    }
}
