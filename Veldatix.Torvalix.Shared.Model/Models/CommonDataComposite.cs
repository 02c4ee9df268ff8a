/*
 * Carries flat reference lists: document types, issue types, checklist definitions and option
 * values, cost objects, vendors, units, setups, documents and document links.
 */
using System.Collections.Generic;

using Veldatix.Base.Shared.ReplicationObject.ReplicationObjects;

namespace Veldatix.Torvalix.Shared.Model.Models
{
	public class CommonDataComposite
    {
		public IList<AppPageDocumentType>                 DocumentTypes;
		public IList<IssueType>                           IssueTypes;

		public IList<Checklist>                           Checklists;
		public IList<ChecklistOptionValue>                ChecklistOptionValues;
		/// <summary>
		/// Template versions can be sent both nested, as composites, and flat, as separate lists of
		/// versions, lines, dependencies and comments; nothing here requires the two forms to
		/// agree.
		/// </summary>
		public IList<ChecklistTemplateVersionComposite>   ChecklistTemplateVersionComposites;
		public IList<ChecklistTemplateVersion>            ChecklistTemplateVersions;
		public IList<ChecklistTemplateVersionLine>        ChecklistTemplateVersionLines;
		public IList<ChecklistTemplateVersionLineDependency>  ChecklistTemplateVersionLineDependencies;
		public IList<ChecklistTemplateVersionLineComment> ChecklistTemplateVersionLineComments;

		public IList<CostObject>                          CostObjects;
		public IList<Vendor>                              Vendors;
		public IList<UnitOfMeasure>                       UnitOfMeasures;

		public IList<Setup>                               Setups;

		public IList<Document>							  Documents;
		public IList<TORVALIXDocumentLink>					  DocumentLinks;
	}
}
