/*
 * Picks the item template for checklist copy lines: plain lines get one template, every other line
 * type gets the group template.
 */
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.Shared.Model.Enums;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.UserControls
{
    public class ChecklistCopyLineTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LineTemplate { get; set; }
        public DataTemplate GroupTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items of any other type get no template from this selector.
            if (!(item is ChecklistCopyLineViewModel checklistLineViewMode))
                return null;

            // Only ChecklistLineType.Line maps to LineTemplate, so any other enum value, including
            // ones added later, falls through to GroupTemplate.
            return checklistLineViewMode.Entity.LineType == ChecklistLineType.Line
                ? LineTemplate
                : GroupTemplate;
        }
    }
}
