/*
 * Validates a get-order line: a missing cost object and a missing or non-positive quantity are
 * Hard results, while a missing or non-positive price is only a Warning.
 */
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Validators;
using Veldatix.Torvalix.App.Interface.Validators;
using Veldatix.Torvalix.App.Model.Models;
using Veldatix.Torvalix.App.Service.Localization;

namespace Veldatix.Torvalix.App.BusinessLogic.Validators
{
    public class GetOrderLineValidator : ValidateBase<GetOrderLine>, IGetOrderLineValidator
    {
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;

        private const string _bulletCharCode = "•";

        public override void Execute(GetOrderLine getOrderLine)
        {
            this.Results.Clear();

            if (getOrderLine.CostObject == null)
            {
                addResult(ValidationResultType.Hard, $"{_bulletCharCode} '{_res.CostObject}'", _res.msgValueIsRequiredFor);
            }

            // A null check and a <= 0 check both apply, so a quantity of 0 or -1 fails just as a
            // null one does.
            if (getOrderLine.Quantity == null || getOrderLine.Quantity <= 0)
            {
                addResult(ValidationResultType.Hard, $"{_bulletCharCode} '{_res.Quantity}'", _res.msgValueIsRequiredFor);
            }

            if (getOrderLine.Price == null || getOrderLine.Price <= 0)
            {
                // A price of 0 or a null price produces only a Warning, with the "expected"
                // message instead of the "required" one.
                addResult(ValidationResultType.Warning, $"{_bulletCharCode} '{_res.PricePerUnit}'", _res.msgValueIsExpectedFor);
            }
        }
    }
}
