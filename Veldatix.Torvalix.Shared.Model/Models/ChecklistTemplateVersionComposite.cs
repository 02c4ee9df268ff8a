/*
 * Groups one template version with its list of lines; dependencies and comments are not nested
 * here.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ChecklistTemplateVersionComposite
    {
        public ChecklistTemplateVersion				ChecklistTemplateVersion;
        public IList<ChecklistTemplateVersionLine>	ChecklistTemplateVersionLines;
    }
}
