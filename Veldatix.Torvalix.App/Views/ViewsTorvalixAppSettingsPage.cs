/*
 * Extends the shared settings page with no developer-mode options and one extra processing-errors
 * tab, whose view model comes from the page's binding context.
 */
using Veldatix.Base.App.Views;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Views
{

	public class TorvalixAppSettingsPage: AppSettingsPage
    {
        public TorvalixAppSettingsPage():base(getDeveloperModeOptions())
        { 
            // The base constructor has already run, so this tab is appended after its children.
            addProcessingErrorTab();                                    
        }

        static System.Collections.Generic.IEnumerable<(string pageName, string url)> getDeveloperModeOptions()
        {
            return new System.Collections.Generic.List<(string, string)>{};
        }

        void addProcessingErrorTab()
        {
            var processingErrorsTab = new ProcessingErrorsTab();

            // Sets the tab's context from the ProcessingErrorsTabViewModel property of the context
            // it inherits from this page.
            processingErrorsTab.SetBinding(BindingContextProperty, "ProcessingErrorsTabViewModel");
            processingErrorsTab.IconImageSource = "ProcessingErrors.png";

            Children.Add(processingErrorsTab);
        }
	}
}
