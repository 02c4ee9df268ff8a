/*
 * Abstract model bases that hold project data as properties and report whether an instance differs
 * from an earlier snapshot of the same kind. Every property keeps its value in a private field and
 * writes through SetProperty from ModelBase, so any change notification on set comes from that
 * base. Each class overrides BecameDirty. It converts the ModelBase passed in with CastOrThrow,
 * compares every property the class declares against that snapshot, and only when all of them
 * match asks OtherwiseBecameDirty. The composite compares list references, while the record
 * classes compare scalar values.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;
using Prism.Mvvm;

namespace Veldatix.Torvalix.App.Model.Models
{
    /// <summary>
    /// Groups one list per project-related record kind, 32 in all, so a whole set of project data
    /// can be held and swapped as one model. The items inside the lists are never inspected here;
    /// BecameDirty only looks at which list instance each property points at.
    /// </summary>
    public abstract class GeneratedProjectDataComposite : ModelBase
    {
        /// <summary>
        /// None of these fields has an initializer, so each property reads null until something
        /// assigns a list. BecameDirty treats null on both sides as unchanged and null against a
        /// list as changed.
        /// </summary>
        private IList<Project> _projects;
        private IList<Plot> _plots;
        private IList<PlotComment> _plotComments;
        private IList<Delivery> _deliveries;
        private IList<Element> _elements;
        private IList<Checklist> _checklists;
        private IList<ChecklistLink> _checklistLinks;
        private IList<ChecklistCopy> _checklistCopies;
        private IList<ChecklistCopyLink> _checklistCopyLinks;
        private IList<ChecklistCopyLine> _checklistCopyLines;
        private IList<ChecklistCopyLineDependency> _checklistCopyLineDependencies;
        private IList<ChecklistCopyLineComment> _checklistCopyLineComments;
        private IList<Issue> _issues;
        private IList<IssueLink> _issueLinks;
        private IList<IssueComment> _issueComments;
        private IList<Document> _documents;
        private IList<TORVALIXDocumentLink> _documentLinks;
        private IList<DocumentUsage> _documentUsages;
        private IList<ResponsiblePerson> _responsiblePersons;
        private IList<AppPageDocumentPortalSubsite> _appPageDocumentPortalSubsites;
        private IList<SettlementQuantity> _settlementQuantities;
        private IList<Extension> _extensions;
        private IList<ExtensionMainGroup> _extensionMainGroups;
        private IList<ExtensionGroup> _extensionGroups;
        private IList<ExtensionSubGroup> _extensionSubGroups;
        private IList<HouseModel> _houseModels;
        private IList<Room> _rooms;
        private IList<SettlementLine> _settlementLines;
        private IList<SettlementLineComment> _settlementLineComments;
        private IList<ExtensionLine> _extensionLines;
        private IList<ExtensionLineComment> _extensionLineComments;
        private IList<TORVALIXSignature> _signatures;

        public IList<Project> Projects
        {
            get { return _projects; }
            // Replacing the list is the change BecameDirty can see. Adding or removing items in
            // the list already held keeps the same reference, so the two sides stay equal.
            set { SetProperty(ref _projects, value); }
        }

        public IList<Plot> Plots
        {
            get { return _plots; }
            set { SetProperty(ref _plots, value); }
        }

        public IList<PlotComment> PlotComments
        {
            get { return _plotComments; }
            set { SetProperty(ref _plotComments, value); }
        }

        public IList<Delivery> Deliveries
        {
            get { return _deliveries; }
            set { SetProperty(ref _deliveries, value); }
        }

        public IList<Element> Elements
        {
            get { return _elements; }
            set { SetProperty(ref _elements, value); }
        }


        public IList<Checklist> Checklists
        {
            get { return _checklists; }
            set { SetProperty(ref _checklists, value); }
        }

        public IList<ChecklistLink> ChecklistLinks
        {
            get { return _checklistLinks; }
            set { SetProperty(ref _checklistLinks, value); }
        }

        public IList<ChecklistCopy> ChecklistCopies
        {
            get { return _checklistCopies; }
            set { SetProperty(ref _checklistCopies, value); }
        }

        public IList<ChecklistCopyLink> ChecklistCopyLinks
        {
            get { return _checklistCopyLinks; }
            set { SetProperty(ref _checklistCopyLinks, value); }
        }

        public IList<ChecklistCopyLine> ChecklistCopyLines
        {
            get { return _checklistCopyLines; }
            set { SetProperty(ref _checklistCopyLines, value); }
        }

        public IList<ChecklistCopyLineDependency> ChecklistCopyLineDependencies
        {
            get { return _checklistCopyLineDependencies; }
            set { SetProperty(ref _checklistCopyLineDependencies, value); }
        }

        public IList<ChecklistCopyLineComment> ChecklistCopyLineComments
        {
            get { return _checklistCopyLineComments; }
            set { SetProperty(ref _checklistCopyLineComments, value); }
        }


        public IList<Issue> Issues 
        { 
            get { return _issues; } 
            set { SetProperty(ref _issues, value); }
        }

        public IList<IssueLink> IssueLinks
        {
            get { return _issueLinks; }
            set { SetProperty(ref _issueLinks, value); }
        }

        public IList<IssueComment> IssueComments
        {
            get { return _issueComments; }
            set { SetProperty(ref _issueComments, value); }
        }


        public IList<Document> Documents
        {
            get { return _documents; }
            set { SetProperty(ref _documents, value); }
        }

        public IList<TORVALIXDocumentLink> DocumentLinks
        {
            get { return _documentLinks; }
            set { SetProperty(ref _documentLinks, value); }
        }

        public IList<DocumentUsage> DocumentUsages
        {
            get { return _documentUsages; }
            set { SetProperty(ref _documentUsages, value); }
        }


        public IList<ResponsiblePerson> ResponsiblePersons
        {
            get { return _responsiblePersons; }
            set { SetProperty(ref _responsiblePersons, value); }
        }


        public IList<AppPageDocumentPortalSubsite> AppPageDocumentPortalSubsites
        {
            get { return _appPageDocumentPortalSubsites; }
            set { SetProperty(ref _appPageDocumentPortalSubsites, value); }
        }

        public IList<SettlementQuantity> SettlementQuantities
        {
            get { return _settlementQuantities; }
            set { SetProperty(ref _settlementQuantities, value); }
        }

        public IList<Extension> Extensions
        {
            get { return _extensions; }
            set { SetProperty(ref _extensions, value); }
        }

        public IList<ExtensionMainGroup> ExtensionMainGroups
        {
            get { return _extensionMainGroups; }
            set { SetProperty(ref _extensionMainGroups, value); }
        }

        public IList<ExtensionGroup> ExtensionGroups
        {
            get { return _extensionGroups; }
            set { SetProperty(ref _extensionGroups, value); }
        }

        public IList<ExtensionSubGroup> ExtensionSubGroups
        {
            get { return _extensionSubGroups; }
            set { SetProperty(ref _extensionSubGroups, value); }
        }

        public IList<HouseModel> HouseModels
        {
            get { return _houseModels; }
            set { SetProperty(ref _houseModels, value); }
        }

        public IList<Room> Rooms
        {
            get { return _rooms; }
            set { SetProperty(ref _rooms, value); }
        }

        public IList<SettlementLine> SettlementLines
        {
            get { return _settlementLines; }
            set { SetProperty(ref _settlementLines, value); }
        }

        public IList<SettlementLineComment> SettlementLineComments
        {
            get { return _settlementLineComments; }
            set { SetProperty(ref _settlementLineComments, value); }
        }

        public IList<ExtensionLine> ExtensionLines
        {
            get { return _extensionLines; }
            set { SetProperty(ref _extensionLines, value); }
        }

        public IList<ExtensionLineComment> ExtensionLineComments
        {
            get { return _extensionLineComments; }
            set { SetProperty(ref _extensionLineComments, value); }
        }

        public IList<TORVALIXSignature> Signatures
        {
            get { return _signatures; }
            set { SetProperty(ref _signatures, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            // The snapshot has to be read as a GeneratedProjectDataComposite before its list
            // properties are reachable, so the conversion comes before any comparison.
            var source = CastOrThrow<GeneratedProjectDataComposite>(original);
            // IList is an interface type, so != here is a reference comparison: two distinct lists
            // holding the same items still count as a difference. For example, suppose Plots on
            // the snapshot and on this instance are separate List objects, each with the same
            // three entries. The second test is then true, and the method returns true without
            // looking further. Because || stops at the first true, later comparisons and
            // OtherwiseBecameDirty run only when every earlier pair matches.
            return source.Projects != Projects ||
                source.Plots != Plots ||
                source.PlotComments != PlotComments ||
                source.Deliveries != Deliveries ||
                source.Elements != Elements ||
                source.Checklists != Checklists ||
                source.ChecklistLinks != ChecklistLinks ||
                source.ChecklistCopies != ChecklistCopies ||
                source.ChecklistCopyLinks != ChecklistCopyLinks ||
                source.ChecklistCopyLines != ChecklistCopyLines ||
                source.ChecklistCopyLineDependencies != ChecklistCopyLineDependencies ||
                source.ChecklistCopyLineComments != ChecklistCopyLineComments ||
                source.Issues != Issues ||
                source.IssueLinks != IssueLinks ||
                source.IssueComments != IssueComments ||
                source.Documents != Documents ||
                source.DocumentLinks != DocumentLinks ||
                source.DocumentUsages != DocumentUsages ||
                source.ResponsiblePersons != ResponsiblePersons ||
                source.AppPageDocumentPortalSubsites != AppPageDocumentPortalSubsites ||
                source.SettlementQuantities != SettlementQuantities ||
                source.Extensions != Extensions ||
                source.ExtensionMainGroups != ExtensionMainGroups ||
                source.ExtensionGroups != ExtensionGroups ||
                source.ExtensionSubGroups != ExtensionSubGroups ||
                source.HouseModels != HouseModels ||
                source.Rooms != Rooms ||
                source.SettlementLines != SettlementLines ||
                source.SettlementLineComments != SettlementLineComments ||
                source.ExtensionLines != ExtensionLines ||
                source.ExtensionLineComments != ExtensionLineComments ||
                source.Signatures != Signatures ||
                OtherwiseBecameDirty(source);
        }
    }

    /// <summary>
    /// Holds one purchase line: identifiers tying it to a project and a purchase order, a cost
    /// object, a description, ordered and received quantity and amount, and a unit of measure.
    /// </summary>
    public abstract class GeneratedPurchaseLine : ModelBase
    {
        private Guid? _systemId;
        private Guid? _projectId;
        private Guid? _purchaseOrderId;
        private string _costObject;
        private string _description;
        /// <summary>
        /// Quantities and amounts are nullable, so an unset value is distinct from zero: null
        /// against 0 counts as a difference in BecameDirty.
        /// </summary>
        private decimal? _quantity;
        private decimal? _quantityReceived;
        private decimal? _amount;
        private decimal? _amountReceived;
        private string _unitOfMeasure;

        public Guid? SystemId
        {
            get { return _systemId; }
            set { SetProperty(ref _systemId, value); }
        }

        public Guid? ProjectId
        {
            get { return _projectId; }
            set { SetProperty(ref _projectId, value); }
        }

        public Guid? PurchaseOrderId
        {
            get { return _purchaseOrderId; }
            set { SetProperty(ref _purchaseOrderId, value); }
        }

        public string CostObject
        {
            get { return _costObject; }
            set { SetProperty(ref _costObject, value); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        public decimal? Quantity
        {
            get { return _quantity; }
            set { SetProperty(ref _quantity, value); }
        }

        public decimal? QuantityReceived
        {
            get { return _quantityReceived; }
            set { SetProperty(ref _quantityReceived, value); }
        }

        public decimal? Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value); }
        }

        public decimal? AmountReceived
        {
            get { return _amountReceived; }
            set { SetProperty(ref _amountReceived, value); }
        }

        public string UnitOfMeasure
        {
            get { return _unitOfMeasure; }
            set { SetProperty(ref _unitOfMeasure, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            // The snapshot must also be a GeneratedPurchaseLine; the conversion comes first so
            // that all ten properties can be read from it.
            var source = CastOrThrow<GeneratedPurchaseLine>(original);
            // Nullable comparisons are lifted: two nulls are equal, while null and a value differ.
            // Decimal equality ignores scale, so a Quantity of 2.50 against 2.5 is no change,
            // while 2.5 against 2.6 is. String fields compare by content with case, so "Box"
            // against "box" is a change, and so is null against an empty string.
            return SystemId != source.SystemId ||
                ProjectId != source.ProjectId ||
                PurchaseOrderId != source.PurchaseOrderId ||
                CostObject != source.CostObject ||
                Description != source.Description ||
                Quantity != source.Quantity ||
                QuantityReceived != source.QuantityReceived ||
                Amount != source.Amount ||
                AmountReceived != source.AmountReceived ||
                UnitOfMeasure != source.UnitOfMeasure ||
                OtherwiseBecameDirty(source);
        }
    }

    /// <summary>
    /// Holds the header of a purchase order: its identifiers, number, vendor number and name, and
    /// the AmountsOnly flag.
    /// </summary>
    public abstract class GeneratedPurchaseOrder : ModelBase
    {
        private Guid? _systemId;
        private Guid? _projectId;
        private string _no;
        private string _vendorNo;
        private string _vendorName;
        /// <summary>
        /// Unlike the other fields, this bool is not nullable, so a new instance starts as false
        /// and has no unset state to compare.
        /// </summary>
        private bool _amountsOnly;

        public Guid? SystemId
        {
            get { return _systemId; }
            set { SetProperty(ref _systemId, value); }
        }

        public Guid? ProjectId
        {
            get { return _projectId; }
            set { SetProperty(ref _projectId, value); }
        }

        public string No
        {
            get { return _no; }
            set { SetProperty(ref _no, value); }
        }

        public string VendorNo
        {
            get { return _vendorNo; }
            set { SetProperty(ref _vendorNo, value); }
        }

        public string VendorName
        {
            get { return _vendorName; }
            set { SetProperty(ref _vendorName, value); }
        }

        public bool AmountsOnly
        {
            get { return _amountsOnly; }
            set { SetProperty(ref _amountsOnly, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var source = CastOrThrow<GeneratedPurchaseOrder>(original);
            // Strings compare by content, not by reference, so a No rebuilt from the same
            // characters is equal. A difference in case or in trailing spaces, as "PO1" against
            // "PO1 ", makes the order dirty.
            return SystemId != source.SystemId ||
                ProjectId != source.ProjectId ||
                No != source.No ||
                VendorNo != source.VendorNo ||
                VendorName != source.VendorName ||
                AmountsOnly != source.AmountsOnly ||
                OtherwiseBecameDirty(source);
        }
    }

    /// <summary>
    /// Pairs a parent identifier with a signature string; both take part in the dirty check.
    /// </summary>
    public abstract class GeneratedReplicationSignature : ModelBase
    {
        private Guid? _parentId;
        private string _signature;

        public Guid? ParentId
        {
            get { return _parentId; }
            set { SetProperty(ref _parentId, value); }
        }

        public string Signature
        {
            get { return _signature; }
            set { SetProperty(ref _signature, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var source = CastOrThrow<GeneratedReplicationSignature>(original);
            // ParentId going from null to any Guid, or back, counts as a change, as does any
            // difference in the Signature text. A Signature of null and one of "" are not equal.
            return ParentId != source.ParentId ||
                Signature != source.Signature ||
                OtherwiseBecameDirty(source);
        }
    }

    /// <summary>
    /// Describes a person or resource attached to a project, with a number, a name, a resource type
    /// and a subcontractor name.
    /// </summary>
    public abstract class GeneratedResponsiblePerson : ModelBase
    {
        private Guid? _projectId;
        private string _no;
        private string _name;
        /// <summary>
        /// The enum field is not nullable, so until assigned it holds default(ResourceType). That
        /// is the value whose underlying number is zero, whether or not a named member has it.
        /// </summary>
        private Shared.Model.Enums.ResourceType _type;
        private string _subcontractorName;

        public Guid? ProjectId
        {
            get { return _projectId; }
            set { SetProperty(ref _projectId, value); }
        }

        public string No
        {
            get { return _no; }
            set { SetProperty(ref _no, value); }
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public Shared.Model.Enums.ResourceType Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        public string SubcontractorName
        {
            get { return _subcontractorName; }
            set { SetProperty(ref _subcontractorName, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var source = CastOrThrow<GeneratedResponsiblePerson>(original);
            // Type is compared by its underlying enum value, so two ResourceType values are equal
            // exactly when their numbers match.
            return ProjectId != source.ProjectId ||
                No != source.No ||
                Name != source.Name ||
                Type != source.Type ||
                SubcontractorName != source.SubcontractorName ||
                OtherwiseBecameDirty(source);
        }
    }

    /// <summary>
    /// Describes a room within a project, tied to a house model through HouseModelId, with a code
    /// and a description.
    /// </summary>
    public abstract class GeneratedRoom : ModelBase
    {
        private Guid? _systemId;
        private Guid? _projectId;
        /// <summary>
        /// HouseModelId is nullable like the other identifiers, so a room may carry no house model.
        /// Assigning one later makes the room dirty against a snapshot taken before.
        /// </summary>
        private Guid? _houseModelId;
        private string _code;
        private string _description;

        public Guid? SystemId
        {
            get { return _systemId; }
            set { SetProperty(ref _systemId, value); }
        }

        public Guid? ProjectId
        {
            get { return _projectId; }
            set { SetProperty(ref _projectId, value); }
        }

        public Guid? HouseModelId
        {
            get { return _houseModelId; }
            set { SetProperty(ref _houseModelId, value); }
        }

        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var source = CastOrThrow<GeneratedRoom>(original);
            // The order of the tests does not change the result, since all of them are plain
            // equality; it only decides which tests run, because || stops at the first difference.
            // OtherwiseBecameDirty is reached only when all five properties match the snapshot. An
            // example is a room whose Code and Description were edited and then set back to their
            // original text.
            return SystemId != source.SystemId ||
                ProjectId != source.ProjectId ||
                HouseModelId != source.HouseModelId ||
                Code != source.Code ||
                Description != source.Description ||
                OtherwiseBecameDirty(source);
        }
    }
}
