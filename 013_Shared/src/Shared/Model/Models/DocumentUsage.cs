using System;

using Veldatix.Base.Shared.Model.Models;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class DocumentUsage : Veldatix.Base.Shared.Model.Models.DocumentUsage
    {
		public Nullable<Guid>  ProjectId;
	}
}
