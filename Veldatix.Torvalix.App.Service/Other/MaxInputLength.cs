/*
 * Extends the base input-length rules with app field limits, which reach the base class through
 * the GetAppFieldLengths override.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Services;
using Veldatix.Base.App.Service.Other;
using Veldatix.Torvalix.App.Service.FeatureToggles;

namespace Veldatix.Torvalix.App.Service.Other
{
    public class MaxInputLength : Base.App.Service.Other.MaxInputLength, IMaxInputLength
    {
        public MaxInputLength(IAppFeatureController featureController) : base()
        {
        }

        /// <summary>
        /// Keys are field names as strings and values are maximum character counts; for example,
        /// IssueDescription is limited to 50. A new dictionary is built on each call.
        /// </summary>
        protected override Dictionary<string, int> GetAppFieldLengths()
        {
            return new Dictionary<string, int>
            {
                {"ChecklistCopyDescription", 50},
                {"ChecklistCopyLineValue", 80},
                {"IssueDescription", 50},
                {"GetOrderLineDescription", 100},
                {"ApplicationLineDescription", 100}
            };
        }
    }
}
