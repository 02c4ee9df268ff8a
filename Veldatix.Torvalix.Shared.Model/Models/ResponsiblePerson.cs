/*
 * A responsible person for a project, with a number, a name, a resource type and a subcontractor
 * name.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ResponsiblePerson
	{
		public Nullable<Guid>	ProjectId;
		public string			No;
		public string			Name;
		public ResourceType		Type;
		public string           SubcontractorName;
	}
}
