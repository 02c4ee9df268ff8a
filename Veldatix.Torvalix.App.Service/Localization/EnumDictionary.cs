/*
 * Maps each listed status, phase and cost type enum value to its localized text from the shared
 * EmbeddedResources instance, and supplies that map to EnumDictionaryBase through the
 * GetEnumTranslations override.
 */
using System;
using System.Collections.Generic;
using Veldatix.Base.App.Service.Localization;
using Veldatix.Torvalix.Shared.Model.Enums;


namespace Veldatix.Torvalix.App.Service.Localization
{
    public class EnumDictionary : EnumDictionaryBase
    {
        protected override Dictionary<Enum, string> GetEnumTranslations()
        {
            // Texts are read when the dictionary is built, in the culture current at that time.
            // Keys are boxed enum values, and a boxed enum equals only a value of the same enum
            // type. So Open from four enum types forms four separate entries, all mapped to
            // _res.Open.
            return new Dictionary<Enum, string>()
            {
                { ChecklistCopyStatusType.Open, _res.Open },
                { ChecklistCopyStatusType.Finished, _res.Finished },
                { IssueStatusType.Open, _res.Open },
                { IssueStatusType.InProgress, _res.InProgress },
                { IssueStatusType.Finished, _res.Finished },
                { MaintenanceAndRenovationPhaseType.PreRecording, _res.MMRPhasePreRecording },
                { MaintenanceAndRenovationPhaseType.Recording, _res.MMRPhaseRecording },
                { MaintenanceAndRenovationPhaseType.ProductionRecording, _res.MMRPhaseProduction },
                { MaintenanceAndRenovationStatusType.Open, _res.MMRStatusOpen },
                { MaintenanceAndRenovationStatusType.Finished, _res.MMRStatusFinished },
                { ApplicationStatusType.Open, _res.Open },
                { ApplicationStatusType.Released, _res.Released },
                { ApplicationStatusType.Approved, _res.Approved },
                { GetOrderStatusType.Open, _res.Open },
                { GetOrderStatusType.Posted, _res.Posted },
                { CostTypeType.Labor, _res.Labor },
                { CostTypeType.Material, _res.Material },
                { CostTypeType.Subcontracting, _res.Subcontracting },
                { CostTypeType.Plant, _res.Plant },
                { CostTypeType.Sundry, _res.Sundry }
            };
        }

        /// <summary>
        /// Field initializers run before the base constructor, so _res is already set even if
        /// GetEnumTranslations is called while the base is being constructed.
        /// </summary>
        private readonly EmbeddedResources _res = EmbeddedResources.Instance;
    }
}
