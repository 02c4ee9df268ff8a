/*
 * Holds public fields that pair an app page and a document type with a subsite string, optionally
 * scoped to a project.
 */
using System;

using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class AppPageDocumentPortalSubsite
	{
		public Nullable<Guid>	ProjectId;
		public AppPageType	AppPage;
		public string			DocumentPortalSubsite;
		public string			DocumentType;
	}
}
