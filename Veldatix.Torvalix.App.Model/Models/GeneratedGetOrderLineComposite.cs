/*
 * Wraps a single GetOrderLine and reports a change when the wrapped line differs from the
 * snapshot's under GetOrderLine's != operator. Unless that type overloads the operator, this is
 * reference equality, so edits inside the same line object do not trip this check.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedGetOrderLineComposite : ModelBase
    {
        #region Public Properties

        private GetOrderLine _getOrderLine;
        public GetOrderLine GetOrderLine
        {
            get { return _getOrderLine; }
            set { SetProperty(ref _getOrderLine, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedGetOrderLineComposite>(original);
            if (GetOrderLine != cast.GetOrderLine) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
