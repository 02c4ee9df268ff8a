using System;
using System.Runtime.CompilerServices;
using Veldatix.Base.Shared.Model.Enums;
using TorvalixBackendTable = Veldatix.Torvalix.Shared.Model.Enums.BackendTable;

namespace Veldatix.Torvalix.App.Model.Enums
{
    /// <summary>The entities of this app that documents are linked to.</summary>
    public class DocumentParentType : Veldatix.Base.App.Model.Enums.DocumentParentType
    {
        public DocumentParentType(string name) : base(name)
        {
        }

        /// <summary>
        /// CallerMemberName names each instance after the field it initialises, so Plot is named
        /// "Plot". The conversions below parse that name, so renaming a field changes what it maps
        /// to.
        /// </summary>
        private static DocumentParentType create([CallerMemberName] string name = null) => new DocumentParentType(name);

        public static readonly DocumentParentType Project = create();
        public static readonly DocumentParentType Plot = create();
        public static readonly DocumentParentType Element = create();
        public static readonly DocumentParentType Issue = create();
        public static readonly DocumentParentType ChecklistCopyLine = create();
        public static readonly DocumentParentType ChecklistTemplateVersionLine = create();
        public static readonly DocumentParentType SettlementLine = create();
        public static readonly DocumentParentType ExtensionLine = create();
        public static readonly DocumentParentType GetOrder = create();

        /// <summary>The link type the backend gives the document links of these parents.</summary>
        public LinkedToType ToLinkedToType() => Enum.Parse<LinkedToType>(Name);

        /// <summary>How the backend identifies the parent of a document sent with its key; a get order is the order itself, not one of its sub orders.</summary>
        public DocumentParentIdentifierType ToDocumentParentIdentifierType() =>
            Name == GetOrder.Name ? DocumentParentIdentifierType.SubOrderOCXNotSubOrder : Enum.Parse<DocumentParentIdentifierType>(Name);

        /// <summary>The backend table of these parents, for document links sent by table number.</summary>
        public BackendTable ToBackendTable()
        {
            // Parsing is by name and case-sensitive. A parent with no same-named member in this
            // app's backend table enum is rejected here.
            if (!Enum.TryParse(Name, out TorvalixBackendTable backendTable))
            {
                throw new ArgumentException($"Documents of a {Name} have no backend table to be linked to.");
            }

            // The value crosses between the two enums by number, so both must give the member the
            // same number.
            return (BackendTable)(int)backendTable;
        }
    }
}
