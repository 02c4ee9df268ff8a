/*
 * Builds map filter text from user settings and a project, plus a changed flag.
 */
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Interface.Services
{
    public interface IPlotFilterService
    {
        (bool mapFilterChanged, string mapFilterText) GetFilterTextFromUserSetting(UserSettings userSettings, Project project);
    }
}
