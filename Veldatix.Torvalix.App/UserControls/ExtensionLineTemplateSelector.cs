/*
 * Chooses a Xamarin.Forms data template for each extension tree item: leaf nodes get the line
 * template and nodes with children get the group template, both assigned from outside through the
 * two properties.
 */
using Veldatix.Base.App.ViewModel.Other.TreeNode;
using Veldatix.Torvalix.App.ViewModel.EntityViewModels;
using Veldatix.Torvalix.App.ViewModel.Other;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.UserControls
{
    public class ExtensionLineTemplateSelector : DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ExtensionLineTreeNodeViewModel itm)
            {
                if (itm.HasChildren == false)
                {
                    return ExtensionLineTemplate;
                }
                else
                {
                    return ExtensionGroupTemplate;
                }
            }
            // Items that are not ExtensionLineTreeNodeViewModel get no template.
            return null;
        }

        /// <summary>
        /// Stays null until set, and is then returned as is.
        /// </summary>
        public DataTemplate ExtensionGroupTemplate
        {
            get;
            set;
        }
        public DataTemplate ExtensionLineTemplate
        {
            get;
            set;
        }
    }
}
