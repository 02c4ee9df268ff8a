/*
 * A plain checklist record that names its template by a code plus an integer version rather than
 * by an identifier.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Models;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class Checklist
    {
        public Nullable<Guid>	SystemId;
        public string			Code;
        public string			Description;
		public string			ChecklistTemplateCode;
		public int				ChecklistTemplateVersion;
    }
}
