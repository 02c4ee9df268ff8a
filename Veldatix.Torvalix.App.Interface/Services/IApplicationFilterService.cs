/*
 * Builds filter text from UserSettings and returns it as a tuple of a success flag and the text.
 */
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Interface.Services
{
    public interface IApplicationFilterService
    {
        (bool success, string text) GetFilterTextFromUserSetting(
            UserSettings userSettings);
    }
}
