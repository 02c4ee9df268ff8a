/*
 * A bindable model that pairs an order header with a list of line composites. BecameDirty compares
 * both members with a snapshot by the != operator and defers to OtherwiseBecameDirty when they
 * match.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    using System.Collections.Generic;
    using Base.App.Model.BaseClasses;
    using Prism.Mvvm;

    /// <summary>
    /// Generated Model Class: GetOrderComposite.
    /// </summary>
    public abstract class GeneratedGetOrderComposite : ModelBase
    {
        private GetOrder _getOrder;

        private IList<GetOrderLineComposite> _getOrderLines;

        public GetOrder GetOrder
        {
            get => _getOrder;
            set => SetProperty(ref _getOrder, value);
        }

        public IList<GetOrderLineComposite> GetOrderLines
        {
            get => _getOrderLines;
            set => SetProperty(ref _getOrderLines, value);
        }

        public override bool BecameDirty(ModelBase original)
        {
            var model = CastOrThrow<GeneratedGetOrderComposite>(original);

            // Unless GetOrder overloads ==, this is a reference check; changing a property inside
            // the same header object is not seen here.
            if(GetOrder != model.GetOrder ) return true;
            // A reference check on the list: replacing it with an equal copy counts as a change,
            // while editing the existing list in place does not.
            if(GetOrderLines != model.GetOrderLines ) return true;
            return OtherwiseBecameDirty(model);
        }
    }
}
