/*
 * Identifies one template version by a code plus an integer number, with an issue type string and
 * a signature flag.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ChecklistTemplateVersion
    {
        public Nullable<Guid>	SystemId;
        public string			ChecklistTemplateCode;
        public int				Version;
        public string			IssueType;
        public bool				SignatureMandatory;
    }
}
