/*
 * Adds Prism navigation shortcuts: navigating to a UI experience by its string form, and going
 * back a given number of pages with a relative URI.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Prism.Navigation;

namespace Veldatix.Base.App.Service.Other
{
    public static class NavigationServiceExtensions
    {

        public static Task<INavigationResult> NavigateAsync(this INavigationService navigationService, 
            UiExperienceBase uiExperience, 
            INavigationParameters navigationParameters = null, 
            bool? useModalNavigation = null, 
            bool animated = true)
        {
            // Ensures the target page always receives a parameters object, even when none was
            // passed.
            if(navigationParameters == null)
            {
                navigationParameters = new NavigationParameters();
            }
            return navigationService.NavigateAsync(uiExperience.ToString(), navigationParameters, useModalNavigation,
                animated);
        }

        public static async Task NavigateBack(this INavigationService navigationService, int noOfPages)
        {
            var builder = new StringBuilder();

            // Builds one "../" per page, e.g. 3 gives "../../../"; zero or a negative count
            // navigates to an empty URI.
            for (var i = 0; i < noOfPages; i++)
            {
                builder.Append("../");
            }
            await navigationService.NavigateAsync(builder.ToString());
        }
    }
}
