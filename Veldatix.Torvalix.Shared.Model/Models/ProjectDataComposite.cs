/*
 * Carries project data as flat lists, one per record type, covering plots and checklists, issues,
 * documents, settlement and extension data, and signatures. The records relate to each other only
 * through their identifier fields, unlike the nested ProjectComposite shape.
 */
using System.Collections.Generic;

using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class ProjectDataComposite
    {
		public IList<Project>							Projects;
		public IList<Plot>								Plots;
		public IList<PlotComment>						PlotComments;
		public IList<Delivery>							Deliveries;
		public IList<Element>							Elements;
		public IList<Checklist>							Checklists;
		public IList<ChecklistLink>						ChecklistLinks;
		public IList<ChecklistCopy>						ChecklistCopies;
		public IList<ChecklistCopyLink>					ChecklistCopyLinks;
		public IList<ChecklistCopyLine>					ChecklistCopyLines;
		public IList<ChecklistCopyLineDependency>		ChecklistCopyLineDependencies;
		public IList<ChecklistCopyLineComment>			ChecklistCopyLineComments;
		
		public IList<Issue>								Issues;
		public IList<IssueLink>							IssueLinks;
		public IList<IssueComment>						IssueComments;

		public IList<Document>							Documents;
		public IList<TORVALIXDocumentLink>					DocumentLinks;
		/// <summary>
		/// DocumentUsage here is the local subclass that carries ProjectId, because types in the
		/// enclosing namespace take precedence over the using directive.
		/// </summary>
		public IList<DocumentUsage>						DocumentUsages;

		public IList<ResponsiblePerson>					ResponsiblePersons;
		public IList<AppPageDocumentPortalSubsite>		AppPageDocumentPortalSubsites;

		public IList<SettlementQuantity>				SettlementQuantities;

		public IList<Extension>							Extensions;
		public IList<ExtensionMainGroup>				ExtensionMainGroups;
		public IList<ExtensionGroup>					ExtensionGroups;
		public IList<ExtensionSubGroup>					ExtensionSubGroups;

		public IList<HouseModel>						HouseModels;
		public IList<Room>								Rooms;

		public IList<SettlementLine>					SettlementLines;
		public IList<SettlementLineComment>				SettlementLineComments;

		public IList<ExtensionLine>						ExtensionLines;
		public IList<ExtensionLineComment>				ExtensionLineComments;

		public IList<TORVALIXSignature>						Signatures;
	}
}
