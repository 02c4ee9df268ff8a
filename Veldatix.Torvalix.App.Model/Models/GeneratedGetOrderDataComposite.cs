/*
 * Groups four lists on one model: GetOrder, GetOrderLine, Document and TORVALIXDocumentLink items.
 * Each list is stored through the base class's SetProperty. BecameDirty checks the four lists
 * against an earlier snapshot and returns true at the first difference. It defers to
 * OtherwiseBecameDirty only when all four match.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedGetOrderDataComposite : ModelBase
    {
        #region Public Properties

        private IList<GetOrder> _getOrders;
        public IList<GetOrder> GetOrders
        {
            get { return _getOrders; }
            set { SetProperty(ref _getOrders, value); }
        }

        private IList<GetOrderLine> _getOrderLines;
        public IList<GetOrderLine> GetOrderLines
        {
            get { return _getOrderLines; }
            set { SetProperty(ref _getOrderLines, value); }
        }

        private IList<Document> _documents;
        public IList<Document> Documents
        {
            get { return _documents; }
            set { SetProperty(ref _documents, value); }
        }

        private IList<TORVALIXDocumentLink> _documentLinks;
        public IList<TORVALIXDocumentLink> DocumentLinks
        {
            get { return _documentLinks; }
            set { SetProperty(ref _documentLinks, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedGetOrderDataComposite>(original);
            // IList is an interface, so != here is reference equality. Assigning a different list
            // instance marks the model dirty even when the contents are identical. Adding to or
            // removing from the same instance leaves this check false.
            if (GetOrders != cast.GetOrders) return true;
            if (GetOrderLines != cast.GetOrderLines) return true;
            if (Documents != cast.Documents) return true;
            if (DocumentLinks != cast.DocumentLinks) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
